/*
 * Exception that keeps a message together with public Line and Column fields set by its
 * constructor.
 */
using System;

namespace Odra.Exceptions {

	public class InterpreterException : Exception {

		public int Line;
		public int Column;

		public InterpreterException(string msg, int line, int column) : base(msg) {
			Line = line;
			Column = column;
		}

	}

}
