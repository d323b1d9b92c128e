using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.Encryption
{
	#region Struct define password hash algorithm & parameter

	/// <summary>
	/// Public helping structure for hash passwords method
	/// </summary>
	internal class HashMethodParameter
	{
		private string name;
		private string value;

		/// <summary>
		/// Parameter for hash methods
		/// </summary>
		/// <param name="key">Name of parameter</param>
		/// <param name="value">Value of parameter</param>
		public HashMethodParameter(string key, string value)
		{
			Name = key;
			Value = value;
		}

		/// <summary>
		/// Name of parameter
		/// </summary>
		public string Name { get { return name; } private set { name = value; } }
		/// <summary>
		/// Value of parameter
		/// </summary>
		public string Value { get { return this.value; } internal set { this.value = value; } }

		/// <summary>
		/// Convert parameter to string representation (string form as "Name=Value", or just value if name is null)
		/// </summary>
		/// <returns>String representation of parameter</returns>
		public override string ToString()
		{
			string str = string.Empty;

			if (!string.IsNullOrEmpty(Name))
				str = Name + "=";

			str += Value;
			return str;
		}
	}

	#endregion

	#region Base hashing class

	/// <summary>
	/// Base object for concrete hashing method
	/// </summary>
	internal abstract class HashPasswordMethod
	{
		#region Variables & Properties

		#region Obsoleted methods

		private static EnumHashPasswordMethod[] _obsoletedHashMethods = new EnumHashPasswordMethod[1];
		#endregion

		private EnumHashPasswordMethod method;

		/// <summary>
		/// Used hash method
		/// </summary>
		public virtual EnumHashPasswordMethod Method { get { return method; } private set { method = value; } }

		private List<HashMethodParameter> parameters;

		/// <summary>
		/// Collections of parameters of hash method
		/// </summary>
		public List<HashMethodParameter> Parameters { get { return parameters; } protected set { parameters = value; } }

		#region GetParameter* methods

		/// <summary>
		/// Get string value of used parameter
		/// </summary>
		/// <param name="paramIndex">Index of parameter</param>
		/// <returns>Return value of parameter, or default value if parameter does not exists</returns>
		public string GetParam(int paramIndex)
		{
			return GetParam(paramIndex, string.Empty);
		}

		/// <summary>
		/// Get string value of used parameter
		/// </summary>
		/// <param name="paramIndex">Index of parameter</param>
		/// <param name="defValue">Default value if parameter could not be found</param>
		/// <returns>Return value of parameter, or default value if parameter does not exists</returns>
		public string GetParam(int paramIndex, string defValue)
		{
			if (Parameters == null || Parameters.Count <= paramIndex)
				return defValue;
			else
				return Parameters[paramIndex].Value;
		}

		/// <summary>
		/// Get integer parameter by index
		/// </summary>
		/// <param name="index">Index of parameter</param>
		/// <param name="defValue">Default value of parameter (if parameter does not exists, or could be parsed)</param>
		/// <returns>Value of parameter, or default value if error</returns>
		public int GetIntParam(int paramIndex, int defValue)
		{
			if (Parameters == null || Parameters.Count <= paramIndex)
				return defValue;
			else
			{
				string value = Parameters[paramIndex].Value;

				if (string.IsNullOrEmpty(value))
					return defValue;
				else
				{
					int res;
					if (int.TryParse(value, out res))
						return res;
					else
						return defValue;
				}
			}
		}

		/// <summary>
		/// Get integer parameter by parameter's name
		/// </summary>
		/// <param name="paramName">Name of parameter</param>
		/// <param name="defValue">Default value (if parameter could not be found, or could not be parsed)</param>
		/// <returns>Found value or default value</returns>
		public int GetIntParam(string paramName, int defValue)
		{
			if (Parameters == null || Parameters.Count == 0)
				return defValue;
			else
			{
				string value = string.Empty;

				foreach (HashMethodParameter param in Parameters)
				{
					if (string.Compare(param.Name, paramName, true) == 0)
					{
						value = param.Value;
						break;
					}
				}

				int res;
				if (string.IsNullOrEmpty(value))
					return defValue;
				else if (int.TryParse(value, out res))
					return res;
				else
					return defValue;
			}
		}
		#endregion

		/// <summary>
		/// Set value of parameter
		/// </summary>
		/// <param name="index">Index of parameter to set</param>
		/// <param name="value">Value to set</param>
		protected void SetParameter(int index, string value)
		{
			if (Parameters == null)
				Parameters = new List<HashMethodParameter>();

			while (!(Parameters.Count > index))
			{
				Parameters.Add(new HashMethodParameter(string.Empty, string.Empty));
			}

			Parameters[index].Value = value;
		}
		#endregion

		#region Static helping methods

		/// <summary>
		/// Convert string to hash method (simple mapper to hash method)
		/// </summary>
		/// <param name="value">String to map</param>
		/// <returns>HashPasswordMethod</returns>
		private static EnumHashPasswordMethod strToHashPasswordMethod(string value)
		{
			int vernr;
			if (!int.TryParse(value, out vernr))
				throw new FormatException("Hash is not in correct format, first must be version number");

			int uBound = Enum.GetValues(typeof(EnumHashPasswordMethod)).GetUpperBound(0);
			if (vernr > uBound)
				throw new ArgumentException("Unknown version of hash algorithm is specified!");

			EnumHashPasswordMethod hashMethod = (EnumHashPasswordMethod)vernr;
			return hashMethod;
		}

		/// <summary>
		/// Conver line from header to object with name and value
		/// </summary>
		/// <param name="namevalue">Name=Value pair</param>
		/// <returns>string[2] where string[0] is name, and string[1] is value</returns>
		private static string[] SplitNameValue(string namevalue)
		{
			string name, val;
			name = string.Empty;
			val = namevalue;

			int equalsChar = namevalue.IndexOf('=');
			if (equalsChar > 0)
			{
				if (equalsChar == namevalue.Length - 1 && namevalue.Length > 10)
					equalsChar = -1;
				else if (equalsChar == namevalue.Length - 2)
				{
					if (namevalue[equalsChar + 1] == '=')
						equalsChar = -1;
				}
			}

			if (equalsChar > 0)
			{
				name = namevalue.Substring(0, equalsChar);
				val = namevalue.Substring(equalsChar + 1);
			}

			return new string[] { name, val };
		}

		/// <summary>
		/// Compare to charaset, but it is not stopping on first different char (protect agains timing attack)
		/// </summary>
		/// <param name="a">Input string</param>
		/// <param name="b">Second imput string</param>
		/// <returns>true - equal, false - different</returns>
		protected static bool SlowEquals(byte[] a, byte[] b)
		{
			uint diff = (uint)a.Length ^ (uint)b.Length;
			for (int i = 0; i < a.Length && i < b.Length; i++)
			{
				diff |= a[i] ^ (uint)b[i];
			}
			return diff == 0;
		}

		protected static bool SlowEquals(string a, string b)
		{
			uint diff = (uint)a.Length ^ (uint)b.Length;
			for (int i = 0; i < a.Length && i < b.Length; i++)
			{
				diff |= a[i] ^ (uint)b[i];
			}
			return diff == 0;
		}

		/// <summary>
		/// Encode password hash value (replace reserved chaacters with escape sequences, colon, at, dash,...)
		/// </summary>
		/// <param name="value">Input value to encode</param>
		/// <returns>Escaped value</returns>
		protected static string EncodeValue(string value)
		{
			//%3A ':'
			//%7C '|'
			//%2D '-'

			string str = value.Replace(":", "%3A");
			str = str.Replace("|", "%7C");
			str = str.Replace("-", "%2D");

			return str;
		}

		/// <summary>
		/// Decode escaped password hash value
		/// </summary>
		/// <param name="value">Input value to decode</param>
		/// <returns>Original, human readable value</returns>
		protected static string DecodeValue(string value)
		{
			string str = value.Replace("%3A", ":");
			str = str.Replace("%7C", "|");
			str = str.Replace("%2D", "-");

			return str;
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Defaults constructor
		/// </summary>
		protected HashPasswordMethod()
		{
			Parameters = new List<HashMethodParameter>();
		}

		/// <summary>
		/// Construct hash method from header line (line read from users password files, as "12|P1=V1|P2=V2")
		/// </summary>
		/// <param name="line">One line from members file contained password hash definition</param>
		protected HashPasswordMethod(string line)
		{
			string header = line;

			if (line.Contains("|"))
			{
				string[] headTokens = line.Split(new char[] { '|' });
				header = headTokens[0];

				Parameters = new List<HashMethodParameter>();
				for (int i = 1; i < headTokens.Length; i++)
				{
					string name, value;
					string[] nameVal = SplitNameValue(headTokens[i]);
					name = nameVal[0];
					value = nameVal[1];

					HashMethodParameter hpParam = new HashMethodParameter(name, value);
					Parameters.Add(hpParam);
				}
			}

			Method = strToHashPasswordMethod(header);
		}

		/// <summary>
		/// Create hash method with method definition only
		/// </summary>
		/// <param name="method">Hash method to user</param>
		protected HashPasswordMethod(EnumHashPasswordMethod method)
		{
			Method = method;
			Parameters = new List<HashMethodParameter>();
		}

		/// <summary>
		/// Create hash method with optional params NameN=ValueN sequence (can be NULL parameter)
		/// </summary>
		/// <param name="method">Concrete hash method</param>
		/// <param name="parameters">Parameters of hash method (NameN=ValueN)</param>
		protected HashPasswordMethod(EnumHashPasswordMethod method, params string[] parameters)
		{
			Method = method;
			Parameters = new List<HashMethodParameter>();

			foreach (string param in parameters)
			{
				string[] nameVal = SplitNameValue(param);
				string name = nameVal[0];
				string val = nameVal[1];

				HashMethodParameter p = new HashMethodParameter(name, val);
				Parameters.Add(p);
			}
		}
		#endregion

		#region Abstract & virtual methods

		/// <summary>
		/// Get header of hash password method
		/// </summary>
		/// <returns>Header, what must be saved into header of password line</returns>
		internal virtual string GetHeader()
		{
			string header = ((int)Method).ToString();

			if (Parameters != null && Parameters.Count > 0)
			{
				for (int i = 0; i < Parameters.Count; i++)
				{
					string s = Parameters[i].ToString();
					header += "|" + s;
				}
			}

			return header;
		}

		/// <summary>
		/// Check if hash method is obsolete (must be upgraded)
		/// </summary>
		/// <returns>Returns true if method is obsolete, otherwise false</returns>
		public virtual bool IsObsoleted()
		{
			return false;
		}

		/// <summary>
		/// Check if hash method has obsoleted parameters (must be upgraded)
		/// </summary>
		/// <returns>Returns true if method is obsolete (or some of used parameters) should be upgraded, otherwise false</returns>
		public virtual bool IsParamsObsoleted()
		{
			return false;
		}

		/// <summary>
		/// Method to extract only hash (reduce used algorithm to 1:hash)
		/// </summary>
		/// <param name="fullHash">Complete hash to reduce</param>
		/// <returns>String after last colon (to decode), or string if colon does not exists</returns>
		public virtual string GetRawHash(string fullHash)
		{
			int colon = fullHash.IndexOf(':');

			if (colon > 0)
			{
				string[] tokens = fullHash.Split(new char[] { ':' });
				return DecodeValue(tokens[tokens.Length - 1]);
			}
			else
				return fullHash;
		}

		/// <summary>
		/// Create hashed password, rule must be overidden in concrete algorithm implementation
		/// </summary>
		/// <param name="password">Password to hash</param>
		/// <param name="withHeader">Include header in output result (see upper methods)</param>
		/// <returns>Hash value of password (all include, used hash method, hash value)</returns>
		public abstract string CreatePasswordHash(string password, bool withHeader);

		/// <summary>
		/// Validate input password with correct password
		/// (should be overriden, for concrete implementation)
		/// </summary>
		/// <param name="inputPassword">Password to validate</param>
		/// <param name="correctFullHash">Correct password (with used hash)</param>
		/// <returns>true if password is OK</returns>
		public abstract bool Validate(string inputPassword, string correctFullHash);
		#endregion

		#region Static methods
		/// <summary>
		/// Create concrete helper class by passed password (first line)
		/// </summary>
		/// <param name="line">Passowrd hash</param>
		/// <returns>Concrete overhriden class (see HashPasswordMethod derived classes)</returns>
		internal static HashPasswordMethod Create(string line)
		{
			string header = line;

			if (line.Contains("|"))
			{
				string[] headTokens = line.Split(new char[] { '|' });
				header = headTokens[0];
			}

			EnumHashPasswordMethod hpMethod = strToHashPasswordMethod(header);

			switch (hpMethod)
			{
				case EnumHashPasswordMethod.MD5:
					return new MD5HashPasswordMethod(line);
				case EnumHashPasswordMethod.PBKDF2:
					return new PBKDF2HashPasswordMethod(line);
				case EnumHashPasswordMethod.BCRYPT:
					return new BCrypHashPasswordMethod(line);
				default:
					throw new ArgumentException("Unknown hash method: " + line);
			}
		}

		/// <summary>
		/// Parse, contruct and build list of hash password method which is used for hash password
		/// </summary>
		/// <param name="fullCorrectHash">Hash password from user accounbt file</param>
		/// <returns>List of used hash methods, included Raw hash method</returns>
		public static List<HashPasswordMethod> getUsedHashMethods(string fullCorrectHash)
		{
			int colon = fullCorrectHash.IndexOf(':');
			List<HashPasswordMethod> rslt = new List<HashPasswordMethod>();

			if (colon == -1)
			{
				// default version is MD5
				rslt.Add(new MD5HashPasswordMethod());
				return rslt;
			}
			else
			{
				string[] tokens = fullCorrectHash.Split(new char[] { ':' });
				if (tokens.Length > 1)
				{
					string methodsPart = tokens[0];

					string[] methods = methodsPart.Split(new char[] { '-' });
					foreach (string method in methods)
					{
						HashPasswordMethod hpMethod = HashPasswordMethod.Create(method);
						rslt.Add(hpMethod);
					}

					return rslt;
				}
				else
					throw new FormatException("Hash is not in correct format.");
			}
		}

		#endregion
	}
	#endregion
}
