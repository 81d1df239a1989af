/*
 * Message-only exception, thrown here by the default ReplaceChild, DotExpression and InExpression
 * on an unknown child, and by Void coercion.
 */
using System;

namespace Odra.Exceptions {

	public class ImplementationException : Exception {

		public ImplementationException(string msg) : base(msg) {
		}

	}

}
