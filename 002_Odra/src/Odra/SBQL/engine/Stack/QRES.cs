/*
 * Result stack whose Push and Pop use the private Values list, with the top at index 0, rather
 * than the inherited ArrayList contents. Pop on an empty stack returns null.
 */
namespace Odra.SBQL.Engine.Stack
{
	using System.Collections;
	using Odra.SBQL.QueryResult;

	public class QRES : ArrayList
	{
		ArrayList Values = new ArrayList();

		public QRES() : base()
		{
		}

		public Result Pop()
		{
			Result res = null;
			if (Values.Count > 0)
			{
				res = (Result) Values[0];
				Values.RemoveAt(0);
			}
			return res;
		}

		public void Push(Result res)
		{
			Values.Insert(0, res);
		}
	}
}
