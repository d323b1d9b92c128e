/*
 * Builds delegates that supply code lists for mapping in a UniversalXML connector, capturing
 * targetPath so nothing is read until a delegate is called. The prepare delegate starts a helper
 * load for a connector manager and reports back through the handler it is given. Each Get
 * delegate, when called, makes a new UniversalXMLAccess pointed at targetPath and returns one list
 * of rows: price lists, languages, currencies, countries, VAT rates, payment types or delivery
 * methods.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.UniversalXMLConnectors.Utils;

namespace Quaretix.InShop.DataExchange.DataConnectors.UniversalXML
{
    public class UniversalXMLCodebooks
    {
        /// <summary>
        /// Receives the handler to run when loading finishes.
        /// </summary>
        public delegate void PrepareMappingExternalValues(EventHandler<ExecuteCompletedEventArgs> eh);
        public delegate List<DatabaseRow> GetMappingExternalValues();

        #region Hodnoty pro mapovŠnÝ

        public static PrepareMappingExternalValues PrepareMappingExternalValuesFunct(UniversalXMLConnectorManager connectorManager, string targetPath)
        {
            return delegate(EventHandler<ExecuteCompletedEventArgs> eh)
            {
                // A new helper is made on each call, so handlers never pile up on a shared
                // instance.
                UniversalXMLCodebooksHelper codebookHelper = new UniversalXMLCodebooksHelper();
                // The handler is attached before Load starts, so a completion raised during Load
                // is not missed.
                codebookHelper.LoadCompleted += eh;
                codebookHelper.Load(connectorManager, targetPath);
            };
        }

        public static GetMappingExternalValues GetPriceListsFunct(string targetPath)
        {
            // Nothing is cached between calls; each call reads through a new access object.
            return delegate
            {
                UniversalXMLAccess access = new UniversalXMLAccess();
                access.ExternalMappingFilesPath = targetPath;
                return access.GetPrices();
            };
        }

        public static GetMappingExternalValues GetLanguagesFunct(string targetPath)
        {
            return delegate
            {
                UniversalXMLAccess access = new UniversalXMLAccess();
                access.ExternalMappingFilesPath = targetPath;
                return access.GetLanguages();
            };
        }

        public static GetMappingExternalValues GetCurrenciesFunct(string targetPath)
        {
            return delegate
            {
                UniversalXMLAccess access = new UniversalXMLAccess();
                access.ExternalMappingFilesPath = targetPath;
                return access.GetCurrencies();
            };
        }

        public static GetMappingExternalValues GetCountriesFunct(string targetPath)
        {
            return delegate
            {
                UniversalXMLAccess access = new UniversalXMLAccess();
                access.ExternalMappingFilesPath = targetPath;
                return access.GetCountries();
            };
        }

        public static GetMappingExternalValues GetVatRatesFunct(string targetPath)
        {
            return delegate
            {
                UniversalXMLAccess access = new UniversalXMLAccess();
                access.ExternalMappingFilesPath = targetPath;
                return access.GetVatRates();
            };
        }

        public static GetMappingExternalValues GetPaymentsFunct(string targetPath)
        {
            return delegate
            {
                UniversalXMLAccess access = new UniversalXMLAccess();
                access.ExternalMappingFilesPath = targetPath;
                return access.GetPaymentTypes();
            };
        }

        /// <summary>
        /// Same pattern as the other Get methods, for delivery methods.
        /// </summary>
        public static GetMappingExternalValues GetDeliveryMethodsFunct(string targetPath)
        {
            return delegate
            {
                UniversalXMLAccess access = new UniversalXMLAccess();
                access.ExternalMappingFilesPath = targetPath;
                return access.GetDeliveryMethods();
            };
        }


        #endregion

     
    }
}
