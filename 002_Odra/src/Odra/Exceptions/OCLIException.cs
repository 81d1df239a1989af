using System;

namespace Odra.Exceptions {

	/// <summary>
	/// Odra command line interpreter exception
	/// </summary>

	public class OCLIException : Exception {

		public OCLIException(string msg) : base(msg) {
		}

	}

}
