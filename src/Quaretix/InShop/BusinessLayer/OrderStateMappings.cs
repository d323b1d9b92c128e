using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// An order state of the shop's own (above 100) and the built-in state it stands for.
	/// </summary>
	public class OrderStateMapping
	{
		public short State;
		public short InnerState;
		public string Name = string.Empty;
	}

	/// <summary>
	/// The shop's own order states: each maps to a built-in state (EnumOrderState) and has a name.
	/// They are kept in the ORDERSETTINGS section: subsection ORDERSTATES (state -> built-in
	/// state) and ORDERSTATENAMES (state -> name).
	/// </summary>
	public class OrderStateMappings
	{
		private const string SECTION = "ORDERSETTINGS";
		private const string STATES = "ORDERSTATES";
		private const string NAMES = "ORDERSTATENAMES";
		/// <summary>
		/// Own states are numbered above the built-in ones.
		/// </summary>
		private const short FIRST_OWN_STATE = 101;

		private BusinessCore _BusinessCore;
		private List<OrderStateMapping> _Mappings = new List<OrderStateMapping>();

		public OrderStateMappings(BusinessCore inBusinessCore)
		{
			_BusinessCore = inBusinessCore;
		}

		public int Count
		{
			get { return _Mappings.Count; }
		}

		public OrderStateMapping this[int index]
		{
			get { return _Mappings[index]; }
		}

		/// <summary>
		/// Reads the states (with their names when withNames).
		/// </summary>
		public void Load(bool withNames)
		{
			_Mappings.Clear();
			GlobalSettSection section = _BusinessCore.GetGlobalSettSection(SECTION);
			if (section == null) return;
			GlobalSettSubSection states = section.FindSubSection(STATES);
			if (states == null) return;
			GlobalSettSubSection names = withNames ? section.FindSubSection(NAMES) : null;
			for (int i = 0; i < states.Values.Count; i++)
			{
				OrderStateMapping m = new OrderStateMapping();
				m.State = Convert.ToInt16(states.Values[i].KeyName);
				m.InnerState = Convert.ToInt16(states.Values[i].GetSettValue());
				if (names != null)
				{
					object name = names.GetSettValue(states.Values[i].KeyName);
					if (name != null) m.Name = name.ToString();
				}
				_Mappings.Add(m);
			}
		}

		private OrderStateMapping Find(short state)
		{
			foreach (OrderStateMapping m in _Mappings)
				if (m.State == state) return m;
			return null;
		}

		/// <summary>
		/// The built-in state of the own state, or -1 when it is not known.
		/// </summary>
		public short GetInnerState(short state)
		{
			OrderStateMapping m = Find(state);
			return m != null ? m.InnerState : (short)-1;
		}

		public string GetStateName(short state)
		{
			OrderStateMapping m = Find(state);
			return m != null ? m.Name : string.Empty;
		}

		public void SetStateName(short state, string name)
		{
			OrderStateMapping m = Find(state);
			if (m != null) m.Name = name ?? string.Empty;
		}

		public void Add(short state, short innerState)
		{
			OrderStateMapping m = Find(state);
			if (m == null)
			{
				m = new OrderStateMapping();
				m.State = state;
				_Mappings.Add(m);
			}
			m.InnerState = innerState;
		}

		public void Remove(short state)
		{
			OrderStateMapping m = Find(state);
			if (m != null) _Mappings.Remove(m);
		}

		/// <summary>
		/// The number for a new own state: one above the highest in use.
		/// </summary>
		public short getNewState()
		{
			short next = FIRST_OWN_STATE;
			foreach (OrderStateMapping m in _Mappings)
				if (m.State >= next) next = (short)(m.State + 1);
			return next;
		}

		/// <summary>
		/// Writes the states and their names to the section (created when missing) and saves it.
		/// </summary>
		public void Save()
		{
			GlobalSettSection section = _BusinessCore.GetGlobalSettSection(SECTION);
			if (section == null)
			{
				section = _BusinessCore.CreateGlobalSettSection();
				section.SectionCode = SECTION;
			}
			foreach (string sub in new string[] { STATES, NAMES })
			{
				GlobalSettSubSection s = section.FindSubSection(sub);
				if (s == null) continue;
				for (int i = s.Values.Count - 1; i >= 0; i--)
					if (Find(Convert.ToInt16(s.Values[i].KeyName)) == null) s.ResetGlobalValue(s.Values[i].KeyName);
			}
			foreach (OrderStateMapping m in _Mappings)
			{
				section.SetValue(STATES, m.State.ToString(), m.InnerState, true);
				section.SetValue(NAMES, m.State.ToString(), m.Name, true);
			}
			section.Save();
		}
	}
}
