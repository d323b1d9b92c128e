/*
 * Plain holder for a component group name's identifiers and related objects: three IDs exposed
 * read-only, and three references to an ISObject, a language-dependent record and component groups
 * reachable only through private accessors.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class ComponentGroupName 
	{
		#region Attributes

		int _IDComponentGroupName;
		int _IDLanguageDependant;
		int _IDISObject;

		ISObjectBase _related_ISObject;
		LanguageDependant _related_LanguageDependant;
		ComponentGroupCollection _related_ComponentGroups;

		#endregion

		#region Properties

		public int IDComponentGroupName{get{return _IDComponentGroupName;}}
		public int IDLanguageDependant{get{return _IDLanguageDependant;}}
		public int IDISObject{get{return _IDISObject;}}

		private ISObjectBase related_ISObject
		{
			get
			{				
				return _related_ISObject;
			}
			set
			{
				_related_ISObject= value;
			}
		}

		private LanguageDependant related_LanguageDependant
		{
			get
			{				
				return _related_LanguageDependant;
			}
			set
			{
				_related_LanguageDependant= value;
			}
		}

		private ComponentGroupCollection related_ComponentGroups
		{
			get
			{				
				return _related_ComponentGroups;
			}
			set
			{
				_related_ComponentGroups= value;
			}
		}
		
		#endregion
		
		#region Constructors

		/// <summary>
		/// Sets nothing, so a new instance reads all three IDs as 0 and its related references as
		/// null until this class assigns them.
		/// </summary>
		public ComponentGroupName()
		{
		}

		#endregion

	}
}
