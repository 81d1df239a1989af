/*
 * Abstract base for a virtual scheme that holds its name and description, plus the XML element
 * names used for scheme definitions. Subclasses fill the protected fields; the wrapper's scheme is
 * exposed through CurrentScheme as this type.
 */
using System;
using com.mt.AbstractDatabase2;
using com.mt.AbstractDatabase2.OdraWrapper;

namespace com.mt.VirtualScheme
{
	public abstract class VirtualScheme
	{
		public const string xmlTagVirtualScheme = "VirtualScheme";
		public const string xmlTagName = "Name";
		public const string xmlTagDescription = "Description";
		public const string xmlTagClass = "Class";
		public const string xmlTagAttribute = "Attribute";
		public const string xmlTagAssociation = "Association";
		public const string xmlTagType = "Type";
		public const string xmlTagSBQLDefinition = "SBQLDefinition";
		
		public const string xmlTagReverseName = "ReverseName";
		public const string xmlTagSourceClassName = "SourceClassName";
		public const string xmlTagTargetClassName = "TargetClassName";
		public const string xmlTagSourceSBQLDefinition = "SourceSBQLDefinition";
		public const string xmlTagTargetSBQLDefinition = "TargetSBQLDefinition";
		
		public string Name { 
			get{	return name;	}
		}
		
		public string Description { 
			get{	return description;	}
		}
		
		protected string name;
		protected string description;

		protected VirtualScheme()
		{
		}
		
	}
}
