/*
 * Exception that pairs a message with a line and column position, stored in public fields.
 */
using System;

namespace Odra.Exceptions {

	public class SyntaxErrorException : Exception {
	
		public int Line;
		public int Column;
	
		public SyntaxErrorException(string msg, int line, int column) : base(msg) {
			Line = line;
			Column = column;
		}

	}

}
