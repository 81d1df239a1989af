using System.Collections;
using com.mt.AbstractDatabase2;
using com.mt.UndoManager;

namespace com.mt.Mavigator
{
	/// <summary>
	/// A change of the marked objects of a class. It is made before the class gets its new marked objects,
	/// and keeps the ones it had.
	/// </summary>
	public class IntensionalNavigationStep : IEditItem
	{
		private string name;
		private string description;
		private AdClass theClass;
		private IList oldIDs;
		private IList newIDs;

		public IntensionalNavigationStep(string name, AdClass theClass, IList ids, string description)
		{
			this.name = name;
			this.theClass = theClass;
			this.newIDs = ids;
			this.description = description;
			this.oldIDs = (IList)theClass.UserObject;
		}

		public AdClass TheClass
		{
			get { return theClass; }
		}

		public void Undo()
		{
			theClass.UserObject = oldIDs;
		}

		public void Redo()
		{
			theClass.UserObject = newIDs;
		}

		public string GetDescription()
		{
			return description;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
