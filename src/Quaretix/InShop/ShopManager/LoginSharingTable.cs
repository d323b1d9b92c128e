/*
 * Keeps a short-lived map from user id to account number in two generations: a current table that
 * takes registrations and a previous one that is still searched. Both public methods first call
 * getValidTables, which ages the generations lazily. Past 30 seconds the current table becomes the
 * previous one; past 60 seconds both are discarded. Lookups remove what they find, so each
 * registration can be redeemed once.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// sdílená tabulka přihlášení
    /// </summary>
    internal class LoginSharingTable
    {
        /// <summary>
        /// The previous generation is null until the first rotation, and again after
        /// createNewTable.
        /// </summary>
        private ConcurrentDictionary<string, int> _prevTable, _currentTable;
        private DateTime _prevTableTime, _currentTableTime;
        private object _prevTableLocker;
        private object _currentTableLocker;
        /// <summary>
        /// Guards the table references and _currentTableTime while getValidTables reads or rotates
        /// them.
        /// </summary>
        private object _tableLock;

        public LoginSharingTable()
        {
            _tableLock = new object();
            _prevTableLocker = new object();
            _currentTableLocker = new object();
            _currentTableTime = DateTime.Now;
            _currentTable = new ConcurrentDictionary<string, int>(StringComparer.InvariantCulture);
        }

        /// <summary>
        /// Returns a snapshot of both references, which callers then use outside the lock as
        /// ConcurrentDictionary allows. Example: the current table starts at 0 s. A call at 40 s is
        /// past 30 but not past 60, so the tables rotate and the new current table starts at 40 s.
        /// A call at 105 s finds that table 65 s old and drops both.
        /// </summary>
        private ValidTables getValidTables()
        {
            ValidTables res = new ValidTables();
            bool createNew = false;
            bool createPrev = false;
            DateTime lastTableTime = DateTime.MinValue;

            // The age check runs under the lock; the swap below re-checks the time it read under
            // the same lock, so only one caller rotates the tables.
            lock(_tableLock)
            {
                lastTableTime = _currentTableTime;
                if(_currentTableTime < DateTime.Now.AddSeconds(-60))
                {
                    createNew = true;
                }
                else if(_currentTableTime < DateTime.Now.AddSeconds(-30))
                    createPrev = true;
                res.CurrentTable = _currentTable;
                res.PrevTable = _prevTable;
                res.TableTime = _currentTableTime;
            }

            if(createNew || createPrev)
            {
                var newTable = new ConcurrentDictionary<string, int>();
                lock (_tableLock)
                {
                    if (lastTableTime == _currentTableTime)
                    {
                        if (createNew)
                        {
                            createNewTable(newTable);
                        }
                        else
                        {
                            switchTables();
                        }
                        res.CurrentTable = _currentTable;
                        res.PrevTable = _prevTable;
                        res.TableTime = _currentTableTime;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// The older generation is searched first, and TryRemove consumes the entry, so a repeated
        /// call for the same id returns -1 unless the id was registered again.
        /// </summary>
        public int GetValidIDAccount(string user_id)
        {
            int idAccount = 0;
            var validTables = getValidTables();

            if (validTables.PrevTable != null)
            {
                if (validTables.PrevTable.TryRemove(user_id, out idAccount))
                {
                    return idAccount;
                }
            }
            if (validTables.CurrentTable != null)
            {
                if (validTables.CurrentTable.TryRemove(user_id, out idAccount))
                    return idAccount;
            }

            return -1;
        }

        /// <summary>
        /// Adds only to the current generation; TryAdd keeps an existing entry for the same id
        /// rather than overwriting it.
        /// </summary>
        public void RegisterUserID(string user_id, int IDAccount)
        {
            var validTables = getValidTables();

            if (validTables.CurrentTable != null)
            {
                validTables.CurrentTable.TryAdd(user_id, IDAccount);
            }
        }

        private ConcurrentDictionary<string, int> PrevTable
        {
            get
            {
                DateTime throwDate = DateTime.Now.AddSeconds(-30);
                ConcurrentDictionary<string, int> res;
                lock (_prevTableLocker)
                {
                    if (_currentTableTime < throwDate)
                    {
                        lock (_currentTableLocker)
                        {
                            switchTables();
                        }
                    }
                    res = _prevTable;
                }
                return res;
            }
        }

        private void createNewTable(ConcurrentDictionary<string, int> newTable)
        {
            _currentTable = newTable;
            _currentTableTime = DateTime.Now;
            // Discards the previous generation as well, so after a gap of more than 60 seconds no
            // earlier registration can be found.
            _prevTable = null;
        }

        private void switchTables()
        {
            // The old current table keeps its entries as the previous generation for one more
            // period, and whatever was previous is dropped.
            _prevTable = _currentTable;
            _currentTableTime = DateTime.Now;
            _currentTable = new ConcurrentDictionary<string, int>();
        }

        private void switchTables(ConcurrentDictionary<string, int> newTable)
        {
            _prevTable = _currentTable;
            _currentTableTime = DateTime.Now;
            _currentTable = newTable;
        }

        /// <summary>
        /// Holds the references read under the lock, so a caller keeps working on one consistent
        /// pair even if another thread rotates the tables afterwards.
        /// </summary>
        private class ValidTables
        {
            public DateTime TableTime;
            public ConcurrentDictionary<string, int> PrevTable;
            public ConcurrentDictionary<string, int> CurrentTable;
        }
    }
}
