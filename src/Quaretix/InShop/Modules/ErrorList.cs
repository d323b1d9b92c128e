using System;
using System.Collections;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Error list handles error objects and is the only structure needs to be checked and maintained
	/// for control correct functionality. 
    /// Function of instance  of this object should not be rewritten since it has        
    /// special function for specific purposes.
	/// </summary>
	/// <remarks>
	/// Error list stores instance of error objects which have been raised since start on 
    /// which error list was created. This is highly efficient, since only the error list
	/// has to be added as parameter.
	/// Methods with malformed parameters should no case throw exceptions, also when it occurs 
	/// which violates no rule WHY should illegal object be added into error list?
	/// </remarks>
	public class ErrorList : ArrayList
	{
        // **************************************************
        #region public ArrayList functions - Add()

        /// <summary>
        /// Adds error object into error list.
        /// </summary>
        /// <param name="error">The <B>Error</B> to be added.</param>
        /// <returns>The zero-based index where item has been placed.</returns>
        public int Add(Error error)
		{
			// All Add overloads return the zero-based index from ArrayList.Add, so the first error
			// gets 0.
			return base.Add(error);
		}

		/// <summary>
		/// Creates error object and adds it into error list.
		/// </summary>
		/// <param name="value">The <B>Exception</B> to be added.</param>
		/// <returns>The zero-based index where item has been placed.</returns>
		public int Add(Exception value)
		{
			// Wraps the exception with no user message and no user array.
			return base.Add(new Error(value, null, null));           
		}

		/// <summary>
		/// Creates error object and adds it into error list.
		/// </summary>
		/// <param name="value">The <B>Exception</B> to be added.</param>
		/// <param name="userMessage">The <B>string</B> user message which 
		/// is appropriate for user to be displayed.
		/// </param>
		/// <returns>The zero-based index where item has been placed.</returns>
		public int Add(Exception value, string userMessage)
		{
			return base.Add(new Error(value, userMessage, null));
		}

		/// <summary>
		/// Creates error object and adds it into error list.
		/// </summary>
		/// <param name="value">The <B>Exception</B> to be added.</param>
		/// <param name="userArray">The <B>ArrayList</B> user specific array which 
		/// can be displayed.
		/// </param>
		/// <returns>The zero-based index where item has been placed.</returns>
		public int Add(Exception value, ArrayList userArray)
		{
			return base.Add(new Error(value, null, userArray));
		}

		/// <summary>
		/// Creates error object and adds it into error list.
		/// </summary>
		/// <param name="value">The <B>Exception</B> to be added.</param>
		/// <param name="userMessage">The <B>string</B> user message which 
		/// is appropriate for user to be displayed.
		/// </param>
		/// <param name="userArray">The <B>ArrayList</B> user specific array which 
		/// can be displayed.
		/// </param>
		/// <returns>The zero-based index where item has been placed.</returns>
		public int Add(Exception value, string userMessage, ArrayList userArray)
		{
			return base.Add(new Error(value, userMessage, userArray));
		}

        #endregion
        // ******************************************************
        #region ArrayList overriden functions - Contains()

        /// <summary>
		/// Checks whether an item is contained in ErrorList. 
		/// Only the exception type is compared. Doesn't check the value within and 
		/// the user message do not affect the result.
		/// </summary>
		/// <param name="item">The Object to locate in ErrorList</param>
		/// <returns>Returns true if item is contained in ErrorList.</returns>
		public override bool Contains(Object item)
		{
			bool retVal = false;
			// A null item throws here before the list is searched.
			string compValue = item.ToString();

			foreach(Error error in this)
			{
				#region Check for exception type
				// Matches by the exception's short type name, compared without regard to case,
				// against item.ToString(). Passing an exception type name such as
				// "NullReferenceException" finds any stored error of that type. An error whose
				// LastException is null makes this line throw.
				if (string.Compare(error.LastException.GetType().Name, compValue, true) == 0)
				{
					retVal = true;
					break;
				}
				#endregion
			}

			return retVal;
		}

		#endregion
		// **************************************************
		#region public indexer's overrides - ArrayList object
		public new Error this[int index] 
		{ 
			// Hides the base indexer to return Error; the cast throws if an element that is not an
			// Error was added through the base ArrayList methods.
			get{ return(Error)base[index]; } 
		}
		#endregion
		// **************************************************
		#region		public functions - GetLastError(), GetFirstError(), GetAllErrorsFormated()
		/// <summary>
		/// Returns very first error object added into list.
		/// </summary>
		/// <returns>ErrorObject.</returns>
		public Error GetFirstError()
		{
			Error error = null;

			// Returns null on an empty list instead of throwing.
			if(Count > 0)
				error = this[0];
			return error;
		}
		/// <summary>
		/// Returns latest error object added into list.
		/// </summary>
		/// <returns>ErrorObject.</returns>
		public Error GetLastError()
		{
			Error error = null;

			// The last element is the newest one, since Add always appends.
			if(Count > 0)
				error = this[Count - 1];
			return error;
		}
		/// <summary>
		/// Returns text of all errors captured using thi error list object.
		/// </summary>
		/// <returns>string containing concatenated all the errors added into list.</returns>
		public string GetAllErrorsFormated()
		{
			string text = string.Empty;
			string format = 
				"--- Zpráva ---<br/>{0}<br/>" +
				"--- Zdroj ---<br/>{1}<br/>" +
				"--- Zásobník ---<br/>{2}<br/>" +
				"--- Skript ---<br/>{3}<br/>" +
				"--- Detail ---<br/>{4}<br/>" +
				"--- Extra detail ---<br/>{5}<br/><br/>";

			if(Count > 0){
				foreach(Error error in this){
				    Exception curEx = error.LastException;
				    string InnerExText = string.Empty;
				    // Walks the whole inner-exception chain. Each ToString already contains its
				    // own inner exceptions, so text from deeper levels appears more than once.
				    while(curEx != null){
				        InnerExText += curEx.ToString();
				        curEx = curEx.InnerException;
				    }
				    
				    string DataText = string.Empty;
				    // Assumes LastException is set; an Error without one makes this throw.
				    if (error.LastException.Data != null) {
				        foreach(System.Collections.DictionaryEntry e in error.LastException.Data) {
				            // Add the strings displaying each key-value pair to text.
				            DataText += string.Format("Klic: '{0}' / hodnota:  {1}", e.Key, e.Value);
				        }
				    }
                    
				    
					// One block per error, appended in insertion order; an empty list gives an
					// empty string.
					text += string.Format(format,  error.LastException.Message, 
												   error.LastException.Source,
												   error.LastException.StackTrace, 
												   error.LastException.TargetSite
					                             ,InnerExText
					                             ,DataText);
				}
			}

			return text;
		}
		#endregion
	}
}
