/*
 * Keeps an ordered list of parameterless delegates that can be run first-to-last or last-to-first,
 * and lets a caller record the current count and later drop anything added after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaretix.InShop.Misc.Cache
{
    public class ActionList
    {
        private List<Action> _actions = new List<Action>();
        public ActionList() { }
        public ActionList(ActionList actions)
        {
            _actions = new List<Action>(actions._actions);
        }

        public void Add(Action action)
        {
            // The stored entry is a new delegate created over the passed one, so later changes to
            // the caller's variable do not alter the list.
            _actions.Add(new Action(action));
        }

        public int GetActualStateToRollback()
        {
            //vrati aktualni pocet akci pro pripadny rollback
            return _actions.Count;
        }
        /// <summary>
        /// A negative state is ignored. A state at or above the current count removes nothing.
        /// </summary>
        public void RollbackToState(int state)
        {
            if (state < 0) return;

            //smazani akci od posledni ke stavu
            if (_actions.Count > state)
            {
                // Example: with 5 actions and state 3, RemoveRange(3, 2) drops entries 3 and 4 and
                // keeps the first three.
                _actions.RemoveRange(state, _actions.Count - state);
            }
        }
        public void Clear()
        {
            _actions.Clear();
        }

        public void DoActionsFiFo()
        {
            int countActions = 0;
            // The count is re-read on each pass, so actions appended while the list runs are also
            // executed.
            while (countActions < _actions.Count)
            {
                try
                {
                    _actions[countActions]();
                }
                catch { }
                countActions++;
            }
        }
        public void DoActionsLiFo()
        {
            // The start index is taken once, so actions added during a LiFo run are not executed.
            int countActions = _actions.Count - 1;
            while (countActions >= 0)
            {
                try
                {
                    _actions[countActions]();
                }
                catch { }
                countActions--;
            }
        }
    }
}
