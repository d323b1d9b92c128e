/*
 * Builds the ordered list of order states a user can pick from: every built-in EnumOrderState
 * value plus one entry per custom state loaded from OrderStateMappings, where each custom state
 * carries the built-in state it maps to. The public constructor loads the mappings, creates an
 * entry for each state, sorts the entries so custom states sit after their built-in state, and
 * records the highest state number. GetStatesByInternals produces filtered copies that keep only
 * entries whose built-in or mapped state is allowed. GetNextAvailableStates uses it to list the
 * states an order may move to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Orders
{
    /// <summary>
    /// Holds one state's number, the built-in state it is or maps to, and its display name from the
    /// mappings.
    /// </summary>
    public class CustomOrderState
    {
        public EnumOrderState builtInState;
        public Int16 state;
        public String CustomName;

        /// <summary>
        /// A number counts as built in when it lies in 1..N, N being the last value Enum.GetValues
        /// returns; 0, negatives and numbers above N count as custom.
        /// </summary>
        public static bool isBuiltInState(short state)
        {
            Int16 lastOS = (Int16)Enum.GetValues(typeof(EnumOrderState)).Cast<EnumOrderState>().Last();
            return state > 0 && state <= lastOS;
        }

        public bool IsBuiltIn
        {
            get
            {
                return isBuiltInState(this.state);
            }
        }
    }

    public class CustomOrderStates : List<CustomOrderState>
    {
        OrderStateMappings _mappings;

        /// <summary>
        /// Highest state number in the list; only fillOrderStateList sets it, so a filtered copy
        /// keeps Int16.MinValue.
        /// </summary>
        Int16 _maxState = Int16.MinValue;

        public CustomOrderStates(BusinessCore core)
        {
            _mappings = new OrderStateMappings(core);
            _mappings.Load(true);
            fillOrderStateList();
        }

        /// <summary>
        /// Used for filtered results: the new list starts empty and reuses the already loaded
        /// mappings without calling Load again.
        /// </summary>
        private CustomOrderStates(CustomOrderStates source)
        {
            this._mappings = source._mappings;
        }

        /// <summary>
        /// Built-in states go in first, then one entry per mapping; the sort and the max scan run
        /// after both loops so that MaxState also covers custom numbers.
        /// </summary>
        private void fillOrderStateList()
        {
            var builtInStates = (EnumOrderState[])Enum.GetValues(typeof(EnumOrderState));
            for (int i = 0; i < builtInStates.Length; i++)
            {
                Int16 state = (Int16)builtInStates[i];
                CustomOrderState cosi = createOrderStateInfo(state);
                this.Add(cosi);
            }
            for (int i = 0; i < _mappings.Count; i++)
            {
                OrderStateMapping m = _mappings[i];
                Int16 state = m.State;
                CustomOrderState cosi = createOrderStateInfo(state);
                this.Add(cosi);
            }

            this.Sort(new OrderStateComparer());

            for (int i = 0; i < Count; i++)
            {
                if (this[i].state > _maxState)
                    _maxState = this[i].state;
            }
        }

        /// <summary>
        /// For a custom number, builtInState is the inner state its mapping gives, which filtering
        /// and sorting compare; the name comes from the mappings for both kinds.
        /// </summary>
        private CustomOrderState createOrderStateInfo(short state)
        {
            CustomOrderState res = new CustomOrderState();
            res.state = state;
            if (CustomOrderState.isBuiltInState(state))
                res.builtInState = (EnumOrderState)state;
            else
                res.builtInState = (EnumOrderState)_mappings.GetInnerState(state);
            res.CustomName = _mappings.GetStateName(state);
            return res;
        }

        public CustomOrderStates GetStatesByInternal(EnumOrderState innerState)
        {
            EnumOrderState[] states = { innerState };
            return GetStatesByInternals(states);
        }

        internal CustomOrderStates GetStatesByInternals(EnumOrderState[] availableOrderStates)
        {
            return GetStatesByInternals(availableOrderStates, null);
        }

        /// <summary>
        /// Walks the sorted list in order, so the result stays sorted; an entry is kept when its
        /// builtInState is in the allowed array and its number differs from exceptState (null
        /// excludes nothing).
        /// </summary>
        internal CustomOrderStates GetStatesByInternals(EnumOrderState[] availableOrderStates, Int16? exceptState)
        {
            var res = new CustomOrderStates(this);

            for (int i = 0; i < this.Count; i++)
            {
                bool add = true;
                if (exceptState.HasValue && exceptState.Value == this[i].state)
                    add = false;

                if (add && Array.IndexOf(availableOrderStates, this[i].builtInState) >= 0)
                {
                    res.Add(this[i]);
                }
            }

            return res;
        }

        /// <summary>
        /// Linear scan returning the first entry with that number, or -1; GetInfo turns -1 into
        /// null.
        /// </summary>
        internal int IndexOf(short customState)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].state == customState)
                    return i;
            }
            return -1;
        }

        public CustomOrderState GetInfo(short customState)
        {
            int i = IndexOf(customState);
            if (i != -1)
                return this[i];
            else
                return null;
        }

        public CustomOrderState GetInfo(EnumOrderState state)
        {
            return GetInfo((short)state);
        }

        public Int16 MaxState
        {
            get
            {
                return _maxState;
            }
        }

        /// <summary>
        /// Example: an order in custom state 250 mapped to inner state 3 gets 3 into the allowed
        /// list because OrderState differs from InnerOrderState; with includeCurrent false, 250
        /// itself is excluded, while built-in 3, other custom states mapped to 3 and the states
        /// from AvalaibleOrderStates stay.
        /// </summary>
        internal CustomOrderStates GetNextAvailableStates(Order order, bool includeCurrent)
        {
            var allowedInternals = new List<EnumOrderState>();
            // vice stavu muze byt stejnych, budou prosty bez prerad
            if (includeCurrent || (order.OrderState != order.InnerOrderState) || ExistsCustomForBuiltInState((EnumOrderState)(order.InnerOrderState)))
                allowedInternals.Add((EnumOrderState)(Int16)order.InnerOrderState);

            EnumOrderState[] states = order.AvalaibleOrderStates();
            allowedInternals.AddRange(states);

            var exceptState = default(short?);
            if (!includeCurrent)
                exceptState = order.OrderState;
            return GetStatesByInternals(allowedInternals.ToArray(), exceptState);
        }

        /// <summary>
        /// Existuje ke zvolenemu vestavenemu stavu nejaky uzivatelsky ?
        /// </summary>
        /// <param name="builtInState">Vestaveny stav objednavky.</param>        
        private bool ExistsCustomForBuiltInState(EnumOrderState builtInState)
        {
            // Without mappings every entry is built in, so the scan is skipped.
            if (this._mappings.Count == 0)
                return false;
            for (int i = 0; i < this.Count; i++)
            {
                if (!this[i].IsBuiltIn && this[i].builtInState == builtInState)
                    return true;
            }
            return false;
        }

        public class OrderStateComparer : IComparer<CustomOrderState>
        {
            /// <summary>
            /// Custom entries are ordered by their mapped built-in state, then by number: built-in
            /// 3 against custom 250 mapped to 3 ties on state 3, and 3 &lt; 250 gives -1, so 250
            /// sorts after 3 and before built-in 4.
            /// </summary>
            public int Compare(CustomOrderState x, CustomOrderState y)
            {
                if (x.state == y.state)
                    return 0;

                if (x.IsBuiltIn && y.IsBuiltIn)
                {
                    return x.builtInState.CompareTo(y.builtInState);
                }
                else
                {
                    //custom musi byt vzdycky za built in
                    if (((int)x.builtInState < (int)y.builtInState)
                        || (x.builtInState == y.builtInState && x.state < y.state))
                        return -1;
                    else
                        return 1;
                }
            }
        }
    }
}
