// Stand-in for the TUVienna CS_CUP runtime (the C# port of the Java CUP LR parser runtime), which no
// package registry serves. It holds only what the Odra parser and its CUP actions call: Symbol, the
// Scanner interface, mStack and the table-driven LR parse loop of lr_parser (no error recovery: the
// SBQL grammar has no error productions).
using System;
using System.Collections;

namespace TUVienna.CS_CUP.Runtime
{
	public class Symbol
	{
		public int sym;
		public int parse_state;
		public bool used_by_parser;
		public int left;
		public int right;
		public object Value;

		public Symbol(int sym, int left, int right, object value)
		{
			this.sym = sym;
			this.left = left;
			this.right = right;
			Value = value;
		}

		public Symbol(int sym, int left, int right) : this(sym, left, right, null)
		{
		}
	}

	public interface Scanner
	{
		Symbol next_token();
	}

	// A copy of the parse stack whose elements are counted from the bottom, as the actions address them.
	public class mStack : Stack
	{
		private object[] elements;

		public mStack(Stack origin) : base(origin)
		{
			elements = ToArray();
		}

		public object elementAt(int index)
		{
			return elements[index];
		}
	}

	public abstract class lr_parser
	{
		protected Stack stack = new Stack();
		protected int tos;
		protected short[][] production_tab;
		protected short[][] action_tab;
		protected short[][] reduce_tab;
		private Scanner scanner;
		private bool parsing_done;

		public lr_parser()
		{
		}

		public lr_parser(Scanner s)
		{
			scanner = s;
		}

		public abstract short[][] production_table();
		public abstract short[][] action_table();
		public abstract short[][] reduce_table();
		public abstract int start_state();
		public abstract int start_production();
		public abstract int EOF_sym();
		public abstract int error_sym();
		protected abstract void init_actions();
		public abstract Symbol do_action(int act_num, lr_parser parser, Stack stack, int top);

		public virtual void user_init()
		{
		}

		public virtual Symbol scan()
		{
			return scanner.next_token();
		}

		public void done_parsing()
		{
			parsing_done = true;
		}

		public virtual void syntax_error(Symbol cur_token)
		{
			Console.Error.WriteLine("Syntax error");
		}

		public virtual void unrecovered_syntax_error(Symbol cur_token)
		{
			throw new Exception("Can't recover from previous error(s)");
		}

		// Action and reduce rows are (symbol, entry) pairs; a symbol of -1 is the row's default.
		private static short lookup(short[] row, int sym, short missing)
		{
			if (row == null)
				return missing;
			for (int probe = 0; probe + 1 < row.Length; probe += 2)
				if (row[probe] == sym || row[probe] == -1)
					return row[probe + 1];
			return missing;
		}

		public Symbol parse()
		{
			production_tab = production_table();
			action_tab = action_table();
			reduce_tab = reduce_table();
			init_actions();
			user_init();

			Symbol cur_token = scan();
			Symbol lhs_sym = null;
			stack.Clear();
			Symbol start = new Symbol(0, -1, -1);
			start.parse_state = start_state();
			stack.Push(start);
			tos = 0;

			for (parsing_done = false; !parsing_done; )
			{
				int act = lookup(action_tab[((Symbol)stack.Peek()).parse_state], cur_token.sym, 0);
				if (act > 0)
				{
					// shift
					cur_token.parse_state = act - 1;
					cur_token.used_by_parser = true;
					stack.Push(cur_token);
					tos++;
					cur_token = scan();
				}
				else if (act < 0)
				{
					// reduce by production -act-1, then go to the state of its left-hand side
					int production = -act - 1;
					lhs_sym = do_action(production, this, stack, tos);
					for (int i = 0; i < production_tab[production][1]; i++)
					{
						stack.Pop();
						tos--;
					}
					lhs_sym.parse_state = lookup(reduce_tab[((Symbol)stack.Peek()).parse_state], production_tab[production][0], -1);
					lhs_sym.used_by_parser = true;
					stack.Push(lhs_sym);
					tos++;
				}
				else
				{
					// A missing action (0) ends the parse through the exception that
					// unrecovered_syntax_error throws. CUP's own parser first tries recovery with
					// error_sym, which this stub never calls.
					syntax_error(cur_token);
					unrecovered_syntax_error(cur_token);
					done_parsing();
				}
			}
			return lhs_sym;
		}

		protected static short[][] unpackFromStrings(string[] sa)
		{
			string s = string.Concat(sa);
			int n = 0;
			int size1 = (s[n] << 16) | s[n + 1];
			n += 2;
			short[][] result = new short[size1][];
			for (int i = 0; i < size1; i++)
			{
				int size2 = (s[n] << 16) | s[n + 1];
				n += 2;
				result[i] = new short[size2];
				for (int j = 0; j < size2; j++)
					result[i][j] = (short)(s[n++] - 2);
			}
			return result;
		}
	}
}
