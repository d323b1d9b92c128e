/*
 * Builds the shared state of the MicroCore layer and the tree of request modules that use it. The
 * constructor stores the database engine, log, cache and config table first, then creates each
 * module group, passing itself so every module reaches the same engine, log and column mapping.
 * Errors come in through WriteError, which records the last exception and message and then logs
 * them. A counted table of locks, case-insensitive by upper-casing, marks symmetric keys that must
 * stay open, and a static helper turns text into an upper-case MD5 hex digest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Logging;
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.MicroCore.Catalogue;
using Quaretix.InShop.MicroCore.Catalogue.Levels;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.MicroCore.Catalogue.Properties;
using Quaretix.InShop.MicroCore.Orders;
using Quaretix.InShop.MicroCore.Users.Accounts;
using Quaretix.InShop.MicroCore.Users.Subjects;
using Quaretix.InShop.MicroCore.Users.Logging;
using Quaretix.InShop.MicroCore.Users.Rights;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Entry of the MicroCore layer: holds the database engine, the log, the column mapping cache,
    /// the last error and the request modules, grouped as the business layer reaches them
    /// (Bases, Catalogue, Orders, Users, ...).
    /// </summary>
    public class MicroCoreModule
    {
        private DBEngine _DBEngineMod;
        private LogObject _LogObjectMod;
        private CacheManager _Cache;
        private Hashtable _ConfigTable;
        /// <summary>
        /// Wrapped by Hashtable.Synchronized, so writes from modules that share this instance are
        /// serialized; the ColumnMapping property hands out this same wrapper, never a copy.
        /// </summary>
        private Hashtable _ColumnMapping = Hashtable.Synchronized(new Hashtable());
        /// <summary>
        /// Upper-cased key name mapped to the number of locks not yet released. An entry exists
        /// only while its count is at least one, and every access locks the dictionary itself.
        /// </summary>
        private Dictionary<string, int> _KeyLocks = new Dictionary<string, int>();
        /// <summary>
        /// Set only by WriteError and cleared nowhere in this class, so after a later success these
        /// still hold the most recent failure.
        /// </summary>
        private Exception _LastException;
        private string _LastError;

        /// <summary>
        /// The dependencies are stored before the module groups are built, because each module
        /// receives this instance and any use of DBEngineMod or LogObjectMod during construction
        /// must already see them set.
        /// </summary>
        public MicroCoreModule(DBEngine inDBEngine, LogObject inLogObject, CacheManager inCache, Hashtable inConfigTable)
        {
            _DBEngineMod = inDBEngine;
            _LogObjectMod = inLogObject;
            _Cache = inCache;
            _ConfigTable = inConfigTable;

            Bases = new BasesModules(this);
            Catalogue = new CatalogueModules(this);
            Orders = new OrdersModules(this);
            Users = new UsersModules(this);
            GlobalSettings = new GlobalSettingsModule(this);
            // Language requests get a plain BaseModule bound to this core, with no specialised
            // module.
            Language = new BaseModule(this);
        }

        public DBEngine DBEngineMod
        {
            get { return _DBEngineMod; }
        }

        public LogObject LogObjectMod
        {
            get { return _LogObjectMod; }
        }

        public BasesModules Bases { get; private set; }
        public CatalogueModules Catalogue { get; private set; }
        public OrdersModules Orders { get; private set; }
        public UsersModules Users { get; private set; }
        public GlobalSettingsModule GlobalSettings { get; private set; }
        public BaseModule Language { get; private set; }

        /// <summary>
        /// Column name -> ordinal tables, keyed by procedure label + field count (see
        /// BaseModule.CreateColumnMapping).
        /// </summary>
        public Hashtable ColumnMapping
        {
            get { return _ColumnMapping; }
        }

        /// <summary>
        /// Every module holds this same table, so one call empties the cached column tables of all
        /// procedures at once.
        /// </summary>
        public void ClearColumnMapping()
        {
            _ColumnMapping.Clear();
        }

        public Exception LastException
        {
            get { return _LastException; }
        }

        public string LastError
        {
            get { return _LastError; }
        }

        /// <summary>
        /// The shorter overloads fill in the defaults: priority 1, a null description, which falls
        /// back to the exception's Source, and a null message, so only e.ToString() is logged.
        /// </summary>
        public void WriteError(Exception e)
        {
            WriteError(e, 1, null, null);
        }

        public void WriteError(Exception e, int priority)
        {
            WriteError(e, priority, null, null);
        }

        public void WriteError(Exception e, int priority, string description)
        {
            WriteError(e, priority, description, null);
        }

        /// <summary>
        /// Keeps the error as the last one and writes it to the MicroCore log.
        /// </summary>
        public void WriteError(Exception e, int priority, string description, string message)
        {
            // e must not be null, since its Message is read here. The last error is recorded
            // before the log check, so LastException and LastError are set even when no log object
            // was supplied.
            _LastException = e;
            _LastError = e.Message;
            if (_LogObjectMod == null) return;

            MessageLogRequest request = new MessageLogRequest();
            request.LogFileID = LogFileIdentifier.MicroCore;
            request.RequestType = LogRequestType.Error;
            request.Priority = priority;
            // Only null falls back to e.Source; an empty description is kept as given.
            request.Description = description ?? e.Source;
            // Example: message "Save failed" logs "Save failed", a line break and then the full
            // exception text; a null or empty message logs the exception text alone.
            request.Message = String.IsNullOrEmpty(message) ? e.ToString() : message + "\n" + e.ToString();
            _LogObjectMod.WriteMessage(request);
        }

        /// <summary>
        /// Locks of opened symmetric keys: while a key is locked, BaseModule.OpenKey/CloseKey leave
        /// it alone. Locks are counted, so nested opens keep the key open.
        /// </summary>
        public void LockKey(string keyName)
        {
            // Upper-casing makes "KeyA" and "keya" share one counter. TryGetValue leaves count at
            // 0 for a missing key, so the first lock stores 1, and a second lock stores 2. keyName
            // must not be null.
            lock (_KeyLocks)
            {
                string key = keyName.ToUpper();
                int count;
                _KeyLocks.TryGetValue(key, out count);
                _KeyLocks[key] = count + 1;
            }
        }

        /// <summary>
        /// Unlocking a key that has no entry does nothing, so an extra unlock never drives a count
        /// below zero. At a count of 1 the entry is removed rather than set to 0. Example: lock,
        /// lock, unlock leaves 1; one more unlock removes the key.
        /// </summary>
        public void UnlockKey(string keyName)
        {
            lock (_KeyLocks)
            {
                string key = keyName.ToUpper();
                int count;
                if (_KeyLocks.TryGetValue(key, out count))
                {
                    if (count <= 1) _KeyLocks.Remove(key);
                    else _KeyLocks[key] = count - 1;
                }
            }
        }

        /// <summary>
        /// Because entries vanish when their count would reach zero, presence alone means at least
        /// one LockKey is still unmatched by UnlockKey.
        /// </summary>
        public bool IsLockedKey(string keyName)
        {
            lock (_KeyLocks)
            {
                return _KeyLocks.ContainsKey(keyName.ToUpper());
            }
        }

        /// <summary>
        /// MD5 of the UTF-8 bytes of Text as 32 upper-case hex characters.
        /// </summary>
        public static void CreateHashMD5(string Text, ref string Hash)
        {
            // The digest is always 16 bytes. BitConverter.ToString writes them as dash-separated
            // pairs such as "9E-10-7D", and removing the dashes leaves 32 upper-case hex
            // characters. Text must not be null, since Encoding.GetBytes rejects null.
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Text));
                Hash = BitConverter.ToString(hash).Replace("-", "");
            }
        }
    }

    /// <summary>
    /// Each group constructor creates its modules once, all bound to the same core, and the private
    /// setters keep that set fixed after construction.
    /// </summary>
    public class BasesModules
    {
        public BasesModules(MicroCoreModule core)
        {
            BaseModule = new BaseModule(core);
            ISObject = new ISObjectModule(core);
            Nest = new NestModule(core);
            ISObjectType = new ISObjectTypeModule(core);
        }

        public BaseModule BaseModule { get; private set; }
        public ISObjectModule ISObject { get; private set; }
        public NestModule Nest { get; private set; }
        public ISObjectTypeModule ISObjectType { get; private set; }
    }

    public class CatalogueModules
    {
        public CatalogueModules(MicroCoreModule core)
        {
            Prices = new PricesModules(core);
            Products = new ProductsModules(core);
            Properties = new PropertiesModules(core);
            Levels = new LevelsModules(core);
            URLReferenceHolder = new URLReferenceHolderModule(core);
            URLReference = new URLReferenceModule(core);
        }

        public PricesModules Prices { get; private set; }
        public ProductsModules Products { get; private set; }
        public PropertiesModules Properties { get; private set; }
        public LevelsModules Levels { get; private set; }
        public URLReferenceHolderModule URLReferenceHolder { get; private set; }
        public URLReferenceModule URLReference { get; private set; }
    }

    /// <summary>
    /// The four price modules are separate plain BaseModule instances that share only the core and
    /// its column mapping.
    /// </summary>
    public class PricesModules
    {
        public PricesModules(MicroCoreModule core)
        {
            Discount = new BaseModule(core);
            PriceList = new BaseModule(core);
            Currency = new BaseModule(core);
            Price = new BaseModule(core);
        }

        public BaseModule Discount { get; private set; }
        public BaseModule PriceList { get; private set; }
        public BaseModule Currency { get; private set; }
        public BaseModule Price { get; private set; }
    }

    public class ProductsModules
    {
        public ProductsModules(MicroCoreModule core)
        {
            ProductBase = new ProductBaseModule(core);
            Product = new ProductModule(core);
            ProductAssignments = new ProductAssignmentsModule(core);
            ProductPropertyRefinement = new BaseModule(core);
        }

        public ProductBaseModule ProductBase { get; private set; }
        public ProductModule Product { get; private set; }
        public ProductAssignmentsModule ProductAssignments { get; private set; }
        public BaseModule ProductPropertyRefinement { get; private set; }
    }

    public class PropertiesModules
    {
        public PropertiesModules(MicroCoreModule core)
        {
            Property = new BaseModule(core);
            PropertyBase = new BaseModule(core);
            PropertyTextValue = new BaseModule(core);
            PropertyGroup = new PropertyGroupModule(core);
        }

        public BaseModule Property { get; private set; }
        public BaseModule PropertyBase { get; private set; }
        public BaseModule PropertyTextValue { get; private set; }
        public PropertyGroupModule PropertyGroup { get; private set; }
    }

    public class LevelsModules
    {
        public LevelsModules(MicroCoreModule core)
        {
            Level = new LevelModule(core);
        }

        public LevelModule Level { get; private set; }
    }

    public class OrdersModules
    {
        public OrdersModules(MicroCoreModule core)
        {
            PaymentMethod = new PaymentMethodBasicRequestsModule(core);
            DeliveryMethod = new DeliveryMethodRequestsModule(core);
            Order = new OrderModule(core);
        }

        public PaymentMethodBasicRequestsModule PaymentMethod { get; private set; }
        public DeliveryMethodRequestsModule DeliveryMethod { get; private set; }
        public OrderModule Order { get; private set; }
    }

    public class UsersModules
    {
        public UsersModules(MicroCoreModule core)
        {
            Accounts = new AccountsModules(core);
            Subjects = new SubjectsModules(core);
            Rights = new RightsModules(core);
            Login = new UserLoginModule(core);
        }

        public AccountsModules Accounts { get; private set; }
        public SubjectsModules Subjects { get; private set; }
        public RightsModules Rights { get; private set; }
        public UserLoginModule Login { get; private set; }
    }

    /// <summary>
    /// Account requests; also opens and closes the symmetric keys of personal data.
    /// </summary>
    public class AccountsModules : BaseModule
    {
        /// <summary>
        /// Unlike the other groups, this one is itself a BaseModule bound to core, besides holding
        /// the Account and AccountGroup modules.
        /// </summary>
        public AccountsModules(MicroCoreModule core)
            : base(core)
        {
            Account = new AccountModule(core);
            AccountGroup = new AccountGroupRequestsModule(core);
        }

        public AccountModule Account { get; private set; }
        public AccountGroupRequestsModule AccountGroup { get; private set; }
    }

    public class SubjectsModules
    {
        public SubjectsModules(MicroCoreModule core)
        {
            Address = new BaseModule(core);
            Firm = new FirmModule(core);
        }

        public BaseModule Address { get; private set; }
        public FirmModule Firm { get; private set; }
    }

    public class RightsModules
    {
        public RightsModules(MicroCoreModule core)
        {
            FunctionClass = new BaseModule(core);
            RightsChecking = new RightsCheckingModule(core);
            RightsHolder = new RightsHolderModule(core);
        }

        public BaseModule FunctionClass { get; private set; }
        public RightsCheckingModule RightsChecking { get; private set; }
        public RightsHolderModule RightsHolder { get; private set; }
    }
}
