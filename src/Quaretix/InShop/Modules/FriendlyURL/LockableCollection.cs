/*
 * Provides lock-based thread-safe containers for the diagnostics: a bounded FIFO queue with
 * HTML-rendering subclasses for errors and processed URLs, a table of pending requests with their
 * start times, an OK/KO counter pair and a simple list. Each container locks on its own instance
 * around every access to its inner collection. LockedQueue.ToString takes a snapshot copy under
 * the lock and formats it outside the lock. LockedPendingURLTable instead holds the lock for the
 * whole dump, so Add and Remove wait until the dump is finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Quaretix.InShop.Modules.FriendlyURL
{
    public class LockedQueue<ItemType>
    {
        /// <summary>
        /// MaxItemsCount must be at least 1: with 0, the first Add calls Dequeue on an empty queue,
        /// which throws InvalidOperationException.
        /// </summary>
        public LockedQueue(int MaxItemsCount)
        {
            _MaxItemsCount = MaxItemsCount;
        }
        public virtual void Add(ItemType Item)
        {
            lock (this)
            {
                // Drops the oldest item before adding, so the count never goes above the limit;
                // with a limit of 50 and 50 items stored, a 51st Add removes the first and leaves
                // 50.
                if (_Items.Count >= this._MaxItemsCount) 
                    _Items.Dequeue();
                _Items.Enqueue(Item);
            }
        }
        public void Clear()
        {
            lock (this)
            {
                _Items.Clear();
            }
        }
        /// <summary>
        /// Returns a copy, so callers can enumerate it while other threads keep adding.
        /// </summary>
        public ItemType[] GetItems()
        {
            ItemType[] Result;
            lock (this)
            {
                Result = _Items.ToArray();
            }
            return Result;
        }
        /// <summary>
        /// The base writes nothing, so ToString returns an empty string unless a subclass overrides
        /// WriteItem.
        /// </summary>
        protected virtual void WriteItem(ItemType Item, StringBuilder sb)
        {
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The loop runs over the snapshot from GetItems, so WriteItem is called without the
            // lock held.
            foreach (ItemType Item in GetItems())
            {
                WriteItem(Item, sb);
            }
            return sb.ToString();
        }
        protected Queue<ItemType> _Items = new Queue<ItemType>();
        private int _MaxItemsCount;
    }

    public class LockedErrorQueue : LockedQueue<string>
    {
        public LockedErrorQueue(int MaxItemsCount) : base(MaxItemsCount)
        {
        }
        public override void Add(string Item)
        {
            // The timestamp is added at enqueue time in local time, formatted with the current
            // culture, so it records when the error was logged and not when it is displayed.
            base.Add(DateTime.Now.ToString() + " - " + Item);
        }
        protected override void WriteItem(string Item, StringBuilder sb)
        {
            // Messages are HTML-encoded because the dump is emitted as HTML joined with <BR />
            // tags.
            sb.Append(HttpUtility.HtmlEncode(Item));
            sb.Append("<BR />");
        }
    }

    public class URLQueueItem
    {
        public string URL;
        public DateTime ProcessingEnd;
        public DateTime ProcessingStart;
    }

    public class LockedURLQueue : LockedQueue<URLQueueItem>
    {
        public LockedURLQueue(int MaxItemsCount): base(MaxItemsCount)
        {
        }
        protected override void WriteItem(URLQueueItem Item, StringBuilder sb)
        {
            // The "0.##" format gives at most two decimals and drops trailing zeros: a start of
            // 10:00:00.000 and an end of 10:00:01.234 print as 1.23 s, and exactly 3 seconds
            // prints as 3.
            TimeSpan span = Item.ProcessingEnd.Subtract(Item.ProcessingStart);
            sb.Append(Item.ProcessingStart.ToString() + " - " + HttpUtility.HtmlEncode(Item.URL) + " (processing time: " + span.TotalSeconds.ToString("0.##") + " s)<BR />");
        }
    }

    public class LockedPendingURLTable
    {
        public void Add(System.Web.HttpRequest Request)
        {
            lock (this)
            {
                // Dictionary.Add throws ArgumentException if the same request is added again
                // before it is removed.
                _Items.Add(Request, DateTime.Now);
            }
        }

        // zachoval jsem signaturu převziatou z Dictionary tak, ažbych měl lehčí osud, kdybych to někdy musel přepsat do Dictionary<K,V>
        public DateTime this[System.Web.HttpRequest Request]
        {
            get
            {
                lock (this)
                {
                    // Throws KeyNotFoundException for a request that was never added or was
                    // already removed.
                    return _Items[Request];
                }
            }
        }

        public bool Remove(System.Web.HttpRequest Request)
        {
            lock (this)
            {
                // Returns false instead of throwing when the request is not in the table.
                return _Items.Remove(Request);
            }
        }
        public int Count
        {
            get
            {
                lock (this)
                {
                    return _Items.Count;
                }
            }
        }


        public void Clear()
        {
            lock (this)
            {
                _Items.Clear();
            }
        }

        protected void WriteItem(System.Web.HttpRequest Request, DateTime StartTime, StringBuilder sb, bool DetailedDump)
        {
            if (Request == null) 
                sb.Append("WARNING! Null reference.");
            else
            { 
                // The age is measured against the time of the dump, so it shows how long the
                // request has been pending so far: a request started at 12:00:00 and dumped at
                // 12:00:07.5 shows 7.5 s.
                TimeSpan span = DateTime.Now.Subtract(StartTime);
                string p_value;
                if (DetailedDump)
                {
                    sb.Append("<BR />");
                    sb.Append("URL: " + HttpUtility.HtmlEncode(Convert.ToString(Request.Url)) + "<BR />");
                    sb.Append("Started: " + StartTime.ToString() + "<BR />");
                    sb.Append("RequestAge: " + span.TotalSeconds.ToString("0.##") + " s<BR />");
                    // When the host name resolves to nothing more than the address, the client is
                    // printed once instead of twice.
                    if (Request.UserHostName == Request.UserHostAddress)
                        sb.Append("Client: " + HttpUtility.HtmlEncode(Request.UserHostName) + "<BR />");
                    else
                        sb.Append("Client: " + HttpUtility.HtmlEncode(Request.UserHostName) + " (" + HttpUtility.HtmlEncode(Request.UserHostAddress) + ")<BR />");
                    sb.Append("Referrer: " + HttpUtility.HtmlEncode(Convert.ToString(Request.UrlReferrer)) + "<BR />");
                    sb.Append("RequestLength: " + Request.TotalBytes + " B<BR />");
                    sb.Append("RequestType: " + HttpUtility.HtmlEncode(Request.RequestType) + "<BR />");
                    sb.Append("HttpMethod: " + HttpUtility.HtmlEncode(Request.HttpMethod) + "<BR />");
                    if (Request.Form != null)
                        if (Request.Form.Count > 0)
                        {
                            sb.Append("FORM Data:<BR />");
                            foreach (string p_name in Request.Form)
                            {
                                p_value = Request.Form[p_name];
                                // Any form field whose name contains "pass" or "hesl", in any
                                // letter case, is written with its value replaced by "?".
                                if(p_name.ToLower().Contains("pass") || p_name.ToLower().Contains("hesl")) p_value = "?";
                                sb.Append(" - " + HttpUtility.HtmlEncode(p_name) + "=\"" + HttpUtility.HtmlEncode(p_value) + "\"<BR />");
                            }
                        }
                }
                else
                    sb.Append(StartTime.ToString() + " - " + HttpUtility.HtmlEncode(Convert.ToString(Request.Url)) + " (is beeing processed for: " + span.TotalSeconds.ToString("0.##") + " s)<BR />");
            }
        }

        public string ToString(bool DetailedDump)
        {
            StringBuilder sb;
            lock (this)
            {
                sb = new StringBuilder();
                // The lock is held while every request is formatted, including reads of its
                // properties, so calls to Add or Remove on other threads block until the dump
                // string is built.
                foreach (System.Web.HttpRequest Req in _Items.Keys)
                {
                    WriteItem(Req, _Items[Req], sb, DetailedDump);
                }
                return sb.ToString();
            }
        }
        // zachoval jsem jména valtozych jako ve standartním Dictionary, ažby se dalo jednodušejí transformovat na Dictionary<K,V>
        private Dictionary<System.Web.HttpRequest, DateTime> _Items = new Dictionary<System.Web.HttpRequest,DateTime>();
    }

    public class LockedOKKOCounter
    {
        public LockedInt32 OK
        {
            get { return _OK; }
        }
        public LockedInt32 KO
        {
            get { return _KO; }
        }
        public Int32 Total
        {
            // Reads OK and KO one after the other and adds them.
            get { return (OK.Value + KO.Value); }
        }
        protected LockedInt32 _OK = new LockedInt32();
        protected LockedInt32 _KO = new LockedInt32();
    }

    public class LockedList<ItemType>
    {
        public void Add(ItemType Item)
        {
            lock (this)
            {
                _Items.Add(Item);
            }
        }
        /// <summary>
        /// Returns a copy made under the lock, so the caller can iterate it without locking.
        /// </summary>
        public ItemType [] GetAll()
        {
            lock (this)
            {
                return _Items.ToArray();
            }
        }

        protected List<ItemType> _Items = new List<ItemType>();
    }
}
