using System;
using System.IO;
using System.Reflection;

namespace Tests
{
	// Runs the OCLI shell as its Main does, on the given input lines, and returns what it printed.
	public static class Shell
	{
		private static readonly object ConsoleLock = new object();

		public static string Run(params string[] lines)
		{
			// Console.In and Console.Out are process-wide, so runs must not overlap.
			lock (ConsoleLock)
			{
				TextReader oldIn = Console.In;
				TextWriter oldOut = Console.Out;
				StringWriter output = new StringWriter();
				try
				{
					// The trailing newline completes the last line; end of input then ends the
					// shell.
					Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
					Console.SetOut(output);
					// Main is non-public, so it is invoked by reflection with no arguments.
					typeof(Odra.OCLI).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)
						.Invoke(null, new object[] { new string[0] });
				}
				finally
				{
					Console.SetIn(oldIn);
					Console.SetOut(oldOut);
				}
				// Line endings are normalized so tests can match on "\n".
				return output.ToString().Replace("\r\n", "\n");
			}
		}
	}
}
