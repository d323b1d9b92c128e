/*
 * Hosts codebook editors, creating each one on first request and caching it with the context
 * string it was opened for, so later requests reuse the same instance and its state. Each Show
 * method asks FindCodebook for a cached instance, otherwise creates one, passes it to
 * CodebookHelper.InstantiateCodebook with this control as host and appends it to the cache.
 * ActivateCodebook then sets visibility so that only the requested entry shows, and refreshes its
 * grid. A refresh flag set through RefreshRequired makes the next activation reload every cached
 * codebook first. SaveSettings, RefreshAllCodebooks and AgendsStatusUpdated each apply to all
 * cached codebooks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.CodebookContainer
{
	public partial class ModuleControl : UserControl
	{
		#region Private members

		/// <summary>
		/// Pairs a codebook instance with its context; lookups match on both, so one codebook type
		/// can be cached several times under different contexts.
		/// </summary>
		internal class CodebookHolder
		{
			public BaseCodebook Codebook;
			public String Context; //See BaseCodebook.Context; We need store it to codebook holder to prevent Singleton that can't be bound to context

			/// <summary>
			/// A holder built without a context gets String.Empty, the same value null contexts are
			/// turned into during lookup and activation, so both paths match.
			/// </summary>
			public CodebookHolder(BaseCodebook codebook)
			{
				this.Codebook = codebook;
				this.Context = String.Empty;
			}

			public CodebookHolder(BaseCodebook codebook, String context)
			{
				this.Codebook = codebook;
				this.Context = context;
			}
		}

		/// <summary>
		/// The Add overloads let callers append a codebook without building a holder themselves;
		/// the one-argument form stores an empty context.
		/// </summary>
		internal class CodebookList : List<CodebookHolder>
		{
			public new void Add(BaseCodebook codebook)
			{
				base.Add(new CodebookHolder(codebook));
			}

			public new void Add(BaseCodebook codebook, String context)
			{
				base.Add(new CodebookHolder(codebook, context));
			}
		}

		/// <summary>
		/// Cache of created codebooks in creation order; nothing in this class removes entries, so
		/// a codebook lives as long as the control.
		/// </summary>
		private CodebookList codebooks;

		/// <summary>
		/// Last codebook passed to ActivateCodebook; null until the first Show call, which is why
		/// ActiveCodebook and AgendsStatusUpdated check it.
		/// </summary>
		private BaseCodebook activeCodebook;

		/// <summary>
		/// Set from outside through RefreshRequired; ActivateCodebook checks it and
		/// RefreshAllCodebooks clears it.
		/// </summary>
		private Boolean _refreshRequired = false;

		#endregion

		#region Constructor and initialization

		/// <summary>
		/// Konstruktor ovládacího prvku
		/// </summary>
		public ModuleControl()
		{
			this.InitializeComponent();

			this.codebooks = new CodebookList();
		}

		public void LoadSettings()
		{
			return;
		}

		/// <summary>
		/// Saves the grid definition of each cached codebook; a codebook that was never shown has
		/// no entry and saves nothing.
		/// </summary>
		public void SaveSettings()
		{
			if (this.codebooks != null)
			{
				foreach (CodebookHolder codebookHolder in codebooks)
				{
					codebookHolder.Codebook.DataGrid.GridDefinition.SaveDefinition();
				}
			}
			return;
		}

		#endregion

		#region Supplementary methods

		/// <summary>
		/// Looks up the entry cached with an empty context, which is where every typed Show method
		/// stores its codebook.
		/// </summary>
		private BaseCodebook FindCodebook(Type codebookType)
		{
			return FindCodebook(codebookType, String.Empty);
		}

		/// <summary>
		/// Linear search returning the first holder whose type and context both match, or null. For
		/// example, a codebook of some type cached with context "" is not found by a lookup for
		/// that type with context "A".
		/// </summary>
		private BaseCodebook FindCodebook(Type codebookType, String context)
		{
			if (context == null)
				context = String.Empty;

			BaseCodebook codebook = null;

			foreach (CodebookHolder codebookHolder in codebooks)
			{
				// Comparing full type names means an instance of a subclass does not match a
				// request for its base type.
				if (codebookHolder.Codebook.GetType().FullName.CompareTo(codebookType.FullName) == 0 && codebookHolder.Context == context)
				{
					codebook = codebookHolder.Codebook;
					break;
				}
			}

			return codebook;
		}

		/// <summary>
		/// Pokud je uživatel v modulu editace číselníků přepnut do jiného modul modulu, pak se v případe, že potřebuje
		/// znovu zobrazit modul číselníky, vnitřní číselníky, které jsou zobrazovány nastaví flag _refreshRequired, aby došlo při
		/// zobrazení opětovné aktualizace dat v gridech.
		/// </summary>
		public Boolean RefreshRequired
		{
			set { _refreshRequired = value; }
			get { return _refreshRequired; }
		}

		#endregion

		#region Activation of codebooks

		private void ActivateCodebook(BaseCodebook codebook)
		{
			ActivateCodebook(codebook, String.Empty);
		}

		/// <summary>
		/// The refresh runs before the visibility loop so the grid refreshed at the end shows
		/// reloaded data.
		/// </summary>
		private void ActivateCodebook(BaseCodebook codebook, String context)
		{
			if (context == null)
				context = String.Empty;

			if (_refreshRequired)
				RefreshAllCodebooks();

			// Only the holder whose instance and context both match stays visible; every other
			// cached codebook is hidden.
			foreach (CodebookHolder codebookHolder in codebooks)
				codebookHolder.Codebook.Visible = (codebookHolder.Codebook == codebook && codebookHolder.Context == context);

			activeCodebook = codebook;
			activeCodebook.RefreshGrid();
		}

		/// <summary>
		/// The typed Show methods below follow one pattern: reuse the cached instance with an empty
		/// context, otherwise create, instantiate with this control as host and cache it, then
		/// activate.
		/// </summary>
		public void ShowLanguagesCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(LanguagesCodebook));

			if (codebook == null)
			{
				codebook = new LanguagesCodebook();

				// Runs once per cached codebook; later calls skip it and show the existing
				// instance unchanged.
				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowCountriesCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(CountriesCodebook));

			if (codebook == null)
			{
				codebook = new CountriesCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowCurrenciesCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(CurrenciesCodebook));

			if (codebook == null)
			{
				codebook = new CurrenciesCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowSuppliersCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(SuppliersCodebook));

			if (codebook == null)
			{
				codebook = new SuppliersCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowManufacturersCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(ManufacturersCodebook));

			if (codebook == null)
			{
				codebook = new ManufacturersCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowPriceListsCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(PriceListsCodebook));

			if (codebook == null)
			{
				codebook = new PriceListsCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowVATRatesCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(VATRatesCodebook));

			if (codebook == null)
			{
				codebook = new VATRatesCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowAccountGroupsCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(AccountGroupsCodebook));

			if (codebook == null)
			{
				codebook = new AccountGroupsCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowDeliveryMethodsCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(DeliveryMethodsCodebook));

			if (codebook == null)
			{
				codebook = new DeliveryMethodsCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowPropertyGroupsCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(PropertyGroupsCodebook));

			if (codebook == null)
			{
				codebook = new PropertyGroupsCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowPropertiesCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(PropertiesCodebook));

			if (codebook == null)
			{
				codebook = new PropertiesCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowComponentGroupsCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(ComponentGroupsCodebook));

			if (codebook == null)
			{
				codebook = new ComponentGroupsCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

		public void ShowPaymentsCodebook()
		{
			BaseCodebook codebook = this.FindCodebook(typeof(PaymentsCodebook));

			if (codebook == null)
			{
				codebook = new PaymentsCodebook();

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

				codebooks.Add(codebook);
			}

			if (codebook != null)
				ActivateCodebook(codebook);
		}

        public void ShowLegalTitlesCodebook()
        {
            BaseCodebook codebook = this.FindCodebook(typeof(Codebooks.GDPR.LegalTitleCodebook));

            if (codebook == null)
            {
                codebook = new Codebooks.GDPR.LegalTitleCodebook();

                CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker);

                codebooks.Add(codebook);
            }

            if (codebook != null)
                ActivateCodebook(codebook);
        }
        
		/// <summary>
		/// Resolves the type at run time, so the type needs a public parameterless constructor for
		/// Activator.CreateInstance. The parameters reach only the first creation for a given type
		/// and context; later calls with the same pair reuse the cached instance and ignore them.
		/// </summary>
		public void ShowGivenCodebook(Type codebookType, String context, CodebookParameter[] parameters)
		{
			BaseCodebook codebook = this.FindCodebook(codebookType, context);

			if (codebook == null)
			{
				codebook = System.Activator.CreateInstance(codebookType) as BaseCodebook;

				CodebookHelper.InstantiateCodebook(this, true, codebook, global::Quaretix.InShop.Designer.InstanceInfo.Infrastructure, global::Quaretix.InShop.Designer.InstanceInfo.Invoker, parameters);

				codebooks.Add(codebook, context);
			}

			if (codebook != null)
				ActivateCodebook(codebook, context);
		}

		#endregion

		#region Biz object access

		/// <summary>
		/// Reloads every cached codebook, not only the visible one, and clears the pending flag so
		/// the next activation does not reload again.
		/// </summary>
		public void RefreshAllCodebooks()
		{
			foreach (CodebookHolder codebookHolder in codebooks)
				codebookHolder.Codebook.RefreshAllData();

			_refreshRequired = false;
		}

		public void RefreshCodebook(string name)
		{
			RefreshCodebook(name, String.Empty);
		}

		/// <summary>
		/// A null or empty name refreshes only the active codebook, if any. Otherwise the name is
		/// matched without regard to case against type names in the assembly that defines
		/// BaseCodebook, with "codebook" appended: "Countries" becomes "countriescodebook" and
		/// matches CountriesCodebook.
		/// </summary>
		public void RefreshCodebook(string name, String context)
		{
			if (String.IsNullOrEmpty(name))
			{
				if (ActiveCodebook != null)
					ActiveCodebook.RefreshAllData();
				return;
			}

			Type[] allTypes = typeof(BaseCodebook).Assembly.GetTypes();
			foreach (Type t in allTypes)
			{
				if (!t.Name.ToLower().EndsWith("codebook")) continue;

				if (t.Name.ToLower() == name.ToLower() + "codebook")
				{
					Type searchedCodebook = t;
					// Only a codebook already cached under this context is refreshed; if none
					// exists, nothing is created.
					BaseCodebook codebook = FindCodebook(searchedCodebook, context);
					if (codebook != null)
						codebook.RefreshAllData();
					// The search stops at the first matching type name whether or not a cached
					// codebook was found for it.
					break;
				}
			}
		}
		
		public BaseCodebook ActiveCodebook
		{
			get { return this.activeCodebook; }
		}

		/// <summary>
		/// Notifies the active codebook first, then every cached codebook; the active one is also
		/// held in the cache, so the loop reaches it too.
		/// </summary>
		internal void AgendsStatusUpdated()
		{
			if (activeCodebook != null)
				activeCodebook.AgendsStatusUpdated();

			foreach (CodebookHolder codebookHolder in codebooks)
				codebookHolder.Codebook.AgendsStatusUpdated();
		}

		#endregion
	}
}
