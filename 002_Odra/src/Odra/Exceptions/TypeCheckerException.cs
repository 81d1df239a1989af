/*
 * Message-carrying exception with public Line and Column fields filled in by its constructor.
 */
using System;

namespace Odra.Exceptions {

	public class TypeCheckerException : Exception {

		public int Line;
		public int Column;

		public TypeCheckerException(string msg, int line, int column)
				: base(msg) {
			Line = line;
			Column = column;
		}

	}

}
