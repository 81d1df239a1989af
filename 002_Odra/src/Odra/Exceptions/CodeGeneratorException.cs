/*
 * Exception type that carries only a message string, passed on to the base Exception.
 */
using System;

namespace Odra.Exceptions {

	public class CodeGeneratorException : Exception {

		public CodeGeneratorException(string msg) : base(msg) {
		}

	}

}
