/*
 * Extracts part of a code string using configurable start and end positions, reading the settings
 * from XML or a global-settings subsection and writing them back to the latter.
 * ValueExtractionSetting holds two PositionSetting objects. getValue turns the starting one into a
 * zero-based index and the ending one into a length, then takes that substring, or returns the
 * input unchanged when Partial is false. Load and Save share key names under a caller-given ident
 * prefix, so both must change together.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.BusinessLayer;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Quaretix.InShop.Modules.Custom.AutoGrouping
{
	/// <summary>
	/// Base type for extraction failures so callers can catch them with one handler; it carries no
	/// message.
	/// </summary>
	public class ExtractValueException : Exception
	{
		public ExtractValueException() : base () {}		
	}

	/// <summary>
	/// Thrown when a marker is missing from the value, or when an end shift would move before index
	/// 0.
	/// </summary>
	public class PositionByCharNotFound : ExtractValueException
	{
		public PositionByCharNotFound():base () { }
	}
	/// <summary>
	/// počateční pozice vybírané části z celého ciselníku
	/// </summary>
	public class PositionSetting
	{
		/// <summary>
		/// Defaults select one-based position 1 with a "-" marker and no shift until a load method
		/// runs.
		/// </summary>
		public PositionTypeEnum positionType = PositionTypeEnum.Fixed;
		public int fixedPosition = 1;
		public string specificChar = "-";
		public int shift = 0;
		/// <summary>
		/// Accepts three XML shapes. A PositionType child is parsed as an enum name. Otherwise
		/// plain text "END" in any case selects End and other text is a fixed position, so
		/// &lt;StartingPosition&gt;5&lt;/StartingPosition&gt; gives Fixed at 5. A first child
		/// element named char selects FirstChar. FixedPosition, shift and char reads pass the
		/// current value as fallback.
		/// </summary>
		internal void LoadFromXml(XmlNode node)
		{
			string strType = Functions.getNodeValue(node, "PositionType");
			specificChar = Functions.getNodeValue(node,"char", specificChar);
			if (string.IsNullOrEmpty(strType))
			{
				XmlNodeList innerNodes = node.SelectNodes("*");
				if (innerNodes.Count == 0)
				{
					string innerText = node.InnerText.Trim();
					if (innerText.ToUpper() == "END")
					{
						positionType = PositionTypeEnum.End;
					}
					else
					{
						fixedPosition = Functions.asInteger(innerText, fixedPosition);
						positionType = PositionTypeEnum.Fixed;
					}
				}
				else
				{
					// Any other first element name leaves positionType unchanged.
					if (innerNodes[0].Name == "char")
					{
						positionType = PositionTypeEnum.FirstChar;		
					}
				}
			}
			else
				positionType = Functions.asEnum<PositionTypeEnum>(strType, positionType);
								
			fixedPosition = Functions.asInteger(Functions.getNodeValue(node, "FixedPosition"), fixedPosition);
			shift = Functions.asInteger(Functions.getNodeValue(node,"shift"), shift);
		}

		/// <summary>
		/// Reads the keys Save writes; position and shift fall back to 1 and 0 and the marker to
		/// "-", not to the current values.
		/// </summary>
		internal void Load(GlobalSettSubSection subSection, string ident)
		{
			string strType = subSection.GetSettValue(ident+ ".PositionType") as string;
			positionType = Functions.asEnum(strType, positionType);
			specificChar = subSection.GetSettValue(ident + ".SpecificChar", "-") as string;
			fixedPosition = Functions.asInteger(
				subSection.GetSettValue(ident + ".FixedPosition"),1);
			shift = Functions.asInteger(
				subSection.GetSettValue(ident + ".Shift"),0);
		}

		internal void Save(GlobalSettSubSection subSection, string ident)
		{
			subSection.SettGlobalValue(ident + ".PositionType", positionType.ToString(), true);
			subSection.SettGlobalValue(ident + ".SpecificChar", specificChar, true);
			subSection.SettGlobalValue(ident + ".FixedPosition", fixedPosition, true);
			subSection.SettGlobalValue(ident + ".Shift", shift, true);
		}

		internal void CopyTo(PositionSetting target)
		{
			target.positionType = this.positionType;
			target.fixedPosition = this.fixedPosition;
			target.shift = this.shift;
			target.specificChar = this.specificChar;
		}

        /// <summary>
        /// Two nulls count as equal and one null as different; otherwise all four fields must
        /// match.
        /// </summary>
        public static bool Equals(PositionSetting setting1, PositionSetting setting2)
        {
            if ((setting1 == null) && (setting2 == null)) return true;
            else if ((setting1 == null) || (setting2 == null)) return false;
            else
            {
                bool result = setting1.fixedPosition == setting2.fixedPosition;
                result &= setting1.positionType == setting2.positionType;
                result &= setting1.shift == setting2.shift;
                result &= setting1.specificChar == setting2.specificChar;
                return result;
            }
        }
	}

	public class ValueExtractionSetting
	{		
		/// <summary>
		/// When false, getValue returns the whole input and ignores everything else.
		/// </summary>
		public bool Partial;
		/// <summary>
		/// When true, Length replaces the ending position as the substring length.
		/// </summary>
		public bool ByLength = false;
        public bool ByRegEx = false;
        public string RegEx = string.Empty;
        public int RegExGroup = 1;

		public PositionSetting StartingPosition;
		
		public int Length;
		public PositionSetting EndingPosition;

		//zisk pozice od které číst hodnotu
		int getStartingPosition(string fullValue)
		{
			// Returns a zero-based start. Fixed and SecondChar subtract 1 from the one-based
			// fixedPosition. Marker types start just after the marker plus shift: in "AB-123" with
			// "-", IndexOf gives 2, so the start is 3. End returns the value length.
			switch (StartingPosition.positionType)
			{
				case PositionTypeEnum.Fixed:
				default:
					return StartingPosition.fixedPosition - 1;					
				case PositionTypeEnum.FirstChar:
					int pos = fullValue.IndexOf(StartingPosition.specificChar);
					if (pos == -1)
					{
						throw new PositionByCharNotFound();						
					}
					return pos + StartingPosition.specificChar.Length + StartingPosition.shift;
				case PositionTypeEnum.SecondChar:
					return StartingPosition.fixedPosition -1;
				case PositionTypeEnum.LastChar:
					int pos2 = fullValue.LastIndexOf(StartingPosition.specificChar);
					if (pos2 == -1)
					{
						throw new PositionByCharNotFound();						
					}
					return pos2 + StartingPosition.specificChar.Length + StartingPosition.shift;				
				case PositionTypeEnum.End:
				//bun pozice za kon hodnoty = delka hodnoty
					return fullValue.Length;
			}
		}

		//zisk pozice na které končí hodnota
		int getValueLength(string fullValue, int startingPos)
		{
            // Returns the length to take from startingPos.
            if (ByLength) return Length;
			// A fixed end is the one-based position of the last character kept: start Fixed 1
			// (index 0) and end Fixed 3 give length 3. A marker end stops just before the marker,
			// moved left by shift: "AB-123-X" from 3 with LastChar "-" gives 6 - 0 - 3 = 3, i.e.
			// "123".
			switch (EndingPosition.positionType)
			{
				case PositionTypeEnum.Fixed:
				default:
					return EndingPosition.fixedPosition - startingPos;
				case PositionTypeEnum.FirstChar:
					int pos = fullValue.IndexOf(EndingPosition.specificChar);
					if (pos == -1)
					{
						throw new PositionByCharNotFound();
					}
					if (pos - EndingPosition.shift < 0) throw new PositionByCharNotFound();
					return pos - EndingPosition.shift - startingPos;
				case PositionTypeEnum.SecondChar:
					return EndingPosition.fixedPosition - startingPos;
				case PositionTypeEnum.LastChar:
					int pos2 = fullValue.LastIndexOf(EndingPosition.specificChar);
					if (pos2 == -1)
					{
						throw new PositionByCharNotFound();
					}
					if (pos2 - EndingPosition.shift < 0) throw new PositionByCharNotFound();
					return pos2 - EndingPosition.shift - startingPos;
				case PositionTypeEnum.End:
					//bun délka = délka zdroje - startovací pozice
					return fullValue.Length - startingPos;
			}
		}

        /// <summary>
        /// Both positions exist from the start, so getValue and the persistence methods find them
        /// non-null.
        /// </summary>
        public ValueExtractionSetting()
        {
            StartingPosition = new PositionSetting();
            EndingPosition = new PositionSetting();
            ByRegEx = false;
        }

		/// <summary>
		/// ziskat prave tu hodnotu, kterou chceme
		/// </summary>
		/// <param name="fullValue"></param>
		/// <returns></returns>
		public string getValue(string fullValue)
		{
		    if (!Partial) return fullValue;
			// Either position lookup can throw PositionByCharNotFound, which propagates to the
			// caller.
			int startN = getStartingPosition(fullValue);
			int length = getValueLength(fullValue, startN);

            // A negative start or non-positive length gives an empty string; Substring still
            // throws if start plus length exceeds the value's length.
            if (startN >= 0 && length > 0) return fullValue.Substring(startN,length);
            else return string.Empty;
		}

		/// <summary>
		/// Both positions are rebuilt, so a missing position node leaves the defaults. The regex is
		/// read only for a partial setting, and ByRegEx turns true only for a non-empty pattern.
		/// </summary>
		internal virtual void LoadFromXml(XmlNode node)
		{
			Partial = Functions.asBoolXmlNode(node, "Partial");
			ByLength = Functions.asBoolXmlNode(node, "ByLength");
			Length = Functions.asInteger(Functions.getNodeValue(node,"Length"), 0);
			
			StartingPosition = new PositionSetting();
			EndingPosition = new PositionSetting();
			XmlNode starting = node.SelectSingleNode("StartingPosition");
			if(starting != null) StartingPosition.LoadFromXml(starting);
			XmlNode ending = node.SelectSingleNode("EndingPosition");
			if(ending != null) EndingPosition.LoadFromXml(ending);

            if (Partial)
            {
                RegEx = Functions.getNodeValue(node,"RegEx");
                if (!string.IsNullOrEmpty(RegEx)) ByRegEx = true;
                RegExGroup = Functions.asInteger(Functions.getNodeValue(node,"RegExGroup"), RegExGroup);
            }
			
		}

		/// <summary>
		/// Regex keys are read only when ByRegEx is stored true; position keys are always read and
		/// fall back to PositionSetting.Load defaults.
		/// </summary>
		internal virtual void Load(GlobalSettSubSection subSection, string ident)
		{
			Partial = Functions.asBool(subSection.GetSettValue(ident +".Partial"), Partial);			
			ByRegEx = Functions.asBool(subSection.GetSettValue(ident + ".ByRegEx"), ByRegEx);
		    if (ByRegEx)
		    {
                RegEx = subSection.GetSettValue(ident + ".RegEx",RegEx) as string;
                RegExGroup = Functions.asInteger(subSection.GetSettValue(ident + ".RegExGroup"),1);
		    }

		    ByLength = Functions.asBool(subSection.GetSettValue(ident + ".ByLength"), ByLength);
			Length = Functions.asInteger(subSection.GetSettValue(ident + ".Length"),Length);


		    StartingPosition = new PositionSetting();
            StartingPosition.Load(subSection, ident + ".StartingPosition");
            EndingPosition = new PositionSetting();
            EndingPosition.Load(subSection, ident + ".EndingPosition");		    
		}

		/// <summary>
		/// Writes the regex pair only when ByRegEx, Length only when ByLength, and positions only
		/// for a partial, non-regex setting.
		/// </summary>
		internal virtual void Save(GlobalSettSubSection subSection, string ident)
		{
			subSection.SettGlobalValue(ident + ".Partial", Partial, true);
			subSection.SettGlobalValue(ident + ".ByLength", ByLength, true);			
			subSection.SettGlobalValue(ident + ".ByRegEx", ByRegEx, true); 
		    if (ByRegEx)
            {
                subSection.SettGlobalValue(ident + ".RegEx", RegEx, true);
                subSection.SettGlobalValue(ident + ".RegExGroup", RegExGroup, true);
            }

			if (ByLength) subSection.SettGlobalValue(ident + ".Length", Length, true);

            
			if (Partial && !ByRegEx)
			{
			    // Missing positions are replaced on this instance: start Fixed at 1 and end End,
			    // together selecting the whole value.
			    if (StartingPosition == null)
			    {
                    StartingPosition = new PositionSetting();
                    StartingPosition.positionType = PositionTypeEnum.Fixed;
                    StartingPosition.fixedPosition = 1;			        
			    }
                StartingPosition.Save(subSection, ident + ".StartingPosition");
                if (EndingPosition == null)
                {
                    EndingPosition = new PositionSetting();
                    EndingPosition.positionType = PositionTypeEnum.End;
                }
				EndingPosition.Save(subSection,ident+".EndingPosition");				
			}
		}

        /// <summary>
        /// Null positions on either side are created first, the source ones with Save's defaults,
        /// so the target ends with non-null positions holding copied values.
        /// </summary>
        internal void CopyTo(ValueExtractionSetting target)
        {
            target.Partial = this.Partial;
            target.ByLength = this.ByLength;
            target.ByRegEx = this.ByRegEx;
            target.RegExGroup = this.RegExGroup;
            target.RegEx = this.RegEx;
            target.Length = this.Length;
            if (this.EndingPosition == null)
            {
                this.EndingPosition = new PositionSetting();
                this.EndingPosition.positionType = PositionTypeEnum.End;
            }
            if (target.EndingPosition == null) target.EndingPosition = new PositionSetting();
            this.EndingPosition.CopyTo(target.EndingPosition);
            if (this.StartingPosition == null)
            {
                this.StartingPosition = new PositionSetting();
                this.StartingPosition.positionType = PositionTypeEnum.Fixed;
                this.StartingPosition.fixedPosition = 1;
            }
            if (target.StartingPosition == null) target.StartingPosition = new PositionSetting();
            this.StartingPosition.CopyTo(target.StartingPosition);
        }

		/// <summary>
		/// Length is not compared, so settings differing only in Length compare equal.
		/// </summary>
		public static bool Equals(ValueExtractionSetting setting1, ValueExtractionSetting setting2)
		{
			if ((setting1 == null) && (setting2 == null)) return true;
			else if ((setting1 == null) || (setting2 == null)) return false;
			else
			{
				bool result = setting1.Partial == setting2.Partial;
                result &= setting1.ByLength == setting2.ByLength;
                result &= setting1.ByRegEx == setting2.ByRegEx;
                result &= setting1.RegEx == setting2.RegEx;
                result &= setting1.RegExGroup == setting2.RegExGroup;
				result &= PositionSetting.Equals(setting1.StartingPosition, setting2.StartingPosition);
				result &= PositionSetting.Equals(setting1.EndingPosition, setting2.EndingPosition);				
				return result;
			}
		}
	}
}
