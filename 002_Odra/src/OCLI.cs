/*
 * Runs an interactive console shell over one Odra server instance. Each input line is first
 * matched exactly against the help table, then against fixed control commands that change the
 * compilation break point, change the result format, or ask the server to print or dump its
 * stores. Any other line is passed to the server as a query. After every non-help command, the
 * server's buffered console output is flushed and written. The loop ends on quit or at end of
 * input.
 */
using System;

namespace Odra
{
	public class OCLI
	{
		/// <summary>
		/// Break point handed to every query run; it starts at full execution and changes only
		/// through the break after commands.
		/// </summary>
		private int CompilationMode = Odra.BREAK_AFTER_EXECUTION;
		private Odra Server = new Odra();
		/// <summary>
		/// True after output xml and false after output raw; it is passed to each query as the
		/// printing mode.
		/// </summary>
		private bool PrettyResultPrintingMode = false;

		private struct PieceOfHelp
		{
			public string command, explanation;
			public PieceOfHelp(string cmd, string expl)
			{
				this.command = cmd;
				this.explanation = expl;
			}
		}

		/// <summary>
		/// Help texts are matched by whole-line equality, so 'help quit' works, but 'Help quit' or
		/// 'help  quit' falls through and is run as a query.
		/// </summary>
		PieceOfHelp[] HelpData = {
									 new PieceOfHelp("help", "Available commands:\nquit, break after, print, dump, output\n\nType 'help command' for more information."),
									 new PieceOfHelp("help quit", "quit - stops osh (and odra)."),
									 new PieceOfHelp("help break after", "break after { parsing | typechecking | optimization | compilation | execution } -\n  breaks SBQL compilation after a specified moment\n  in time, then prints current AST."),
									 new PieceOfHelp("help print", "print { database | schema } - shows objects created in the database/metabase\n  and associations between them."),
									 new PieceOfHelp("help dump", "dump { database | schema } - shows raw database/metabase content as a list\n  of data store's object slots."),
									 new PieceOfHelp("help output", "output { raw | xml } - turns on a specific method of query result printing.")
								 };

		private void StartShell()
		{
			while(true)
			{
				Console.Write("$ ");
				string command = Console.In.ReadLine();

				// ReadLine gives null at end of input, which ends the shell just as quit does.
				if(command == null)
				{
					return;
				}

				if(command.Equals(""))
				{
					continue;
				}

				bool helpShown = false;
				foreach(PieceOfHelp p in HelpData)
				{
					if(command.Equals(p.command))
					{
						Console.WriteLine("");
						Console.WriteLine(p.explanation);
						Console.WriteLine("");
						helpShown = true;
						break;
					}
				}

				if(helpShown)
				{
					continue;
				}

				if(command.Equals("quit"))
				{
					return;
				}
				else if(command.Equals("break after parsing"))
				{
					CompilationMode = Odra.BREAK_AFTER_PARSING;
				}
				else if(command.Equals("break after typechecking"))
				{
					CompilationMode = Odra.BREAK_AFTER_TYPECHECKING;
				}
				else if(command.Equals("break after optimization"))
				{
					CompilationMode = Odra.BREAK_AFTER_OPTIMIZATION;
				}
				else if(command.Equals("break after compilation"))
				{
					CompilationMode = Odra.BREAK_AFTER_COMPILATION;
				}
				else if(command.Equals("break after execution"))
				{
					CompilationMode = Odra.BREAK_AFTER_EXECUTION;
				}
				else if(command.Equals("output xml"))
				{
					PrettyResultPrintingMode = true;
				}
				else if(command.Equals("output raw"))
				{
					PrettyResultPrintingMode = false;
				}
				else if(command.Equals("print database"))
				{
					Server.PrintDatabase();
				}
				else if(command.Equals("print schema"))
				{
					Server.PrintSchema();
				}
				else if(command.Equals("dump database"))
				{
					Server.DumpDatabase();
				}
				else if(command.Equals("dump schema"))
				{
					Server.DumpSchema();
				}
				else
				{
					Server.ExecuteQuery(command, CompilationMode, PrettyResultPrintingMode);
					System.Console.WriteLine("");			
				}

				// Runs for control commands and queries alike, but not for help or empty lines,
				// which continue the loop earlier.
				System.Console.WriteLine(Server.FlushConsole());
			}
		}
		
		static void Main(string[] args)
		{
			Console.WriteLine("Welcome to Odra!\n");
			new OCLI().StartShell();
		}
	}
}
