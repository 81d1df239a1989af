using System.Collections;

namespace com.mt.UndoManager
{
	/// <summary>
	/// A step that can be undone and done again.
	/// </summary>
	public interface IEditItem
	{
		void Undo();
		void Redo();
		string GetDescription();
	}

	/// <summary>
	/// A linear history of steps.
	/// </summary>
	public interface IUndoManager
	{
		void AddEdit(IEditItem item);
		IEditItem GetCurrentUndoItem();
		IEditItem GetCurrentRedoItem();
		void Undo();
		void Redo();
		bool CanUndo();
		bool CanRedo();
		IList GetItems();
		int GetCurrentIndex();
	}
}

namespace com.mt.MtUndoManager
{
	using com.mt.UndoManager;

	/// <summary>
	/// History of steps: the items up to the current index are done, the ones after it can be redone;
	/// a new step drops those.
	/// </summary>
	public class UndoManager : IUndoManager
	{
		private ArrayList items = new ArrayList();
		/// <summary>
		/// Index of the last applied item; -1 means nothing has been done yet or everything has
		/// been undone.
		/// </summary>
		private int currentIndex = -1;

		public void AddEdit(IEditItem item)
		{
			// Drops every redoable item before appending. With 4 items and currentIndex 1,
			// RemoveRange(2, 2) removes the last two.
			items.RemoveRange(currentIndex + 1, items.Count - currentIndex - 1);
			items.Add(item);
			currentIndex++;
		}

		public IEditItem GetCurrentUndoItem()
		{
			return CanUndo() ? (IEditItem)items[currentIndex] : null;
		}

		public IEditItem GetCurrentRedoItem()
		{
			return CanRedo() ? (IEditItem)items[currentIndex + 1] : null;
		}

		public void Undo()
		{
			if (CanUndo())
				((IEditItem)items[currentIndex--]).Undo();
		}

		public void Redo()
		{
			if (CanRedo())
				((IEditItem)items[++currentIndex]).Redo();
		}

		public bool CanUndo()
		{
			return currentIndex >= 0;
		}

		public bool CanRedo()
		{
			return currentIndex + 1 < items.Count;
		}

		public IList GetItems()
		{
			// Returns the internal list itself, so changes made by the caller alter the history.
			return items;
		}

		public int GetCurrentIndex()
		{
			return currentIndex;
		}
	}
}
