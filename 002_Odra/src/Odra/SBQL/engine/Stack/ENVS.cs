/*
 * Environment stack for binding names. It holds a list of frames, each a list of name and value
 * entries, with the newest frame at index 0. Sections are numbered from the bottom, so the oldest
 * frame is 1 and the top one equals Scope. The first frame exists from construction and cannot be
 * closed.
 */
namespace Odra.SBQL.Engine.Stack
{
	using System;
	using System.Collections;

	public class BindingResult
	{
		ArrayList BindingData;
		public int BindingSection;

		public int Count
		{
			get { return BindingData.Count; }
		}

		public object this[int idx]
		{
			get { return BindingData[idx]; }
		}

		public BindingResult(ArrayList data, int section)
		{
			BindingData = data;
			BindingSection = section;
		}

		public IEnumerator GetEnumerator()
		{
			return BindingData.GetEnumerator();
		}
	}

	public class ENVS
	{
		class SymbolEntry
		{
			public string Id;
			public object Value;

			public SymbolEntry(string id, object val)
			{
				Id = id;
				Value = val;
			}
		}

		ArrayList Frames = new ArrayList();

		public ENVS()
		{
			OpenScope();
		}

		public int Scope
		{
			get { return Frames.Count; }
		}

		public void Enter(string id, object val)
		{
			// dodaje na wierzch nie tworzac tzw. ramki
			((ArrayList) Frames[0]).Add(new SymbolEntry(id, val));
		}

		/// <summary>
		/// Looks only at the top frame and reports Scope as the section even when nothing matches.
		/// </summary>
		public BindingResult BindOnTop(string id)
		{
			ArrayList res = new ArrayList();
			int section = Frames.Count;
			if (Frames.Count > 0)
			{
				ArrayList se = (ArrayList) Frames[0];
				foreach (SymbolEntry e in se)
				{
					if (e.Id.Equals(id))
						res.Add(e.Value);
				}
			}
			return new BindingResult(res, section);
		}

		/// <summary>
		/// Returns every value under id from the highest frame that has any. Example: with 3 frames
		/// and a match only in Frames[1], one frame is skipped and section 2 is reported. With no
		/// match, section ends at 0.
		/// </summary>
		public BindingResult Bind(string id)
		{
			ArrayList res = new ArrayList();
			int section = Frames.Count;
			foreach (ArrayList se in Frames)
			{
				foreach (SymbolEntry e in se)
				{
					if (e.Id.Equals(id))
						res.Add(e.Value);
				}
				if (res.Count > 0)
				{
					break;
				}
				section--;
			}
			return new BindingResult(res, section);
		}

		public void OpenScope()
		{
			Frames.Insert(0, new ArrayList());
		}

		// Frame cannot be closed if it is the last Frame
		public void CloseScope()
		{
			if (Frames.Count == 1)
				throw new Exception("Cannot close the first frame.");
			Frames.RemoveAt(0);
		}
	}
}
