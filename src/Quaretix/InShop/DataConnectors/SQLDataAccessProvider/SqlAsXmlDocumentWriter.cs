/*
 * Takes XML nodes one at a time, runs each through the connector's precompiled transforms and
 * writes the resulting SQL object tables to the database inside a transaction. StartWriteWithMode
 * must come first: it maps the object type to an export entity, tells the connector the element
 * begins and prepares the transforms. InsertElement then handles each node and keeps copies of the
 * input and output XML in the log folder. Save reports the final state to the connector. The
 * state, the break flag and the node count are shared across these calls.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer.SQLObjects;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;


using Quaretix.InShop.DataConnectors.DataTransformLayer;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.DataConnectors.Log.File;
using Quaretix.InShop.DataConnectors.Log;

namespace Quaretix.InShop.DataConnectors.SQLDataAccessProvider
{
  public class SqlAsXmlDocumentWriter : IXmlInshopDocumentWriter
  {
    private SqlDataConnector _connector;

    private ExchangeEntity _entityTransfer;
    private Channel _myChannel;
    /// <summary>
    /// Starts as Success and becomes Failed on any preparation or insert failure; Save passes it to
    /// the connector.
    /// </summary>
    private States _state;

    private TransformElement _currentElement;

    private SQLDataProvider _sqlProvider;

    private XmlDocument _xmlDoc;
    /// <summary>
    /// Counts InsertElement calls that get past the early checks, whatever their result; deleted
    /// nodes are not counted.
    /// </summary>
    private int _Count;
    /// <summary>
    /// Extra SQL parameters sent with every table save; filled by StartWriteWithMode for orders.
    /// </summary>
    private List<SqlParameter> _sqlOptionParams;
    private List<PrecompiledDataTransformElement> _precompiledTranforms;

    /// <summary>
    /// Starts true; any failed insert sets it false, and Save passes its final value to the
    /// connector.
    /// </summary>
    private bool _breakOnFailed;
    /// <summary>
    /// Only ever true here, so inserts carry on after an earlier failure.
    /// </summary>
    private bool _canContinueOnError = true;

    public SqlAsXmlDocumentWriter(SqlDataConnector connector)
    {
      this._connector = connector;
      _entityTransfer = null;
      _myChannel = null;
      _state = States.Success;
      _xmlDoc = new XmlDocument();
      _Count = 0;
      _sqlOptionParams = new List<SqlParameter>();
      _precompiledTranforms = null;

      Binding currentBinding = _connector.Configuration.Channels.Export.Binding;

      // Makes the export channel the connector's current channel for the rest of the run.
      _connector.CurrentChannel = _connector.Configuration.Channels.Export;

      _sqlProvider = _connector.GetSqlDataProvider();
      _breakOnFailed = true;
    }
    public void StartWriteWithMode(bool isChange, bool isBind, bool AppliedFilter, string ISObjectTypeConfig, Quaretix.InShop.BusinessLayer.DataExchangeConfig.ExchConfig config)
    {
      string entityTransferName = string.Empty;

      // Only CUSTOMER and ORDER are mapped. Any other type finds no entity, so later inserts are
      // counted but write nothing and return false.
      switch (ISObjectTypeConfig)
      {
        case "CUSTOMER":
          {
            entityTransferName = "ExportCustomer";
            break;
          }
        case "ORDER":
          {
            entityTransferName = "ExportOrder";
            // For orders, @_InsertExistOrder is 1 or 0 according to the preference for already
            // exported orders.
            if (_connector.Configuration.PreferenceWraper.WithAlreadyExportedOrders)
              _sqlOptionParams.Add(new SqlParameter("@_InsertExistOrder", "1"));
            else
              _sqlOptionParams.Add(new SqlParameter("@_InsertExistOrder", "0"));
            break;
          }
      }

      if (!string.IsNullOrEmpty(entityTransferName))
      {
        foreach (ExchangeEntity ent in _connector.Configuration.Channels.Export.Entites)
        {
          // Case-sensitive name match; the first match wins.
          if (string.Compare(ent.Name, entityTransferName) == 0)
          {
            _entityTransfer = ent;
            break;
          }
        }
      }

      if (_entityTransfer != null)
      {
        string sFileName = config.RootItem.Property;
        // A single transfer element is used directly. Otherwise the element is looked up by the
        // root item's property as source file name, and the result is null if nothing matches or
        // the cast fails.
        if (_entityTransfer.TransferElements.Count == 1)
          _currentElement = _entityTransfer.TransferElements[0] as TransformElement;
        else
        {
          _currentElement = _entityTransfer.getElementBySourceFile(sFileName) as TransformElement;
        }

        _myChannel = new Channel();
        _myChannel.Entites.Add(_entityTransfer);

        // The connector has no last entity name until the first export begins, which marks this
        // call as the first handler.
        bool isFirstHandler = (_connector.LastTransferEntitiesName == null);
        _state = _connector.ExecuteExportElementBegin(_myChannel, isFirstHandler);

        LogManager.AddExchangeEntityInfo(new ExchangeEntityInfo() { Name = entityTransferName, Mode = _entityTransfer.Mode });
        LogManager.LogMessage(MessageType.Info, string.Format(@"TransformEntity: ""{0}""", entityTransferName));

        // A preparation failure drops the entity, so later inserts and Save do nothing, and the
        // failure is reported to the connector.
        try
        {
          _connector.LastTransferEntitiesName = _entityTransfer.Name;
          _connector.DataTransformator.PrepareTransformElement(_entityTransfer, _connector.Configuration.Channels.Export.Locations);
          _precompiledTranforms = _connector.DataTransformator.GeneratePreCompiledTranforms(_entityTransfer);
        }
        catch (Exception ex)
        {
          _entityTransfer = null;
          _state = States.Failed;
          _connector.ExecuteExportElementFailed(_myChannel, ex);
        }
      }
    }

    public XmlElement CreateElement(string name)
    {
      return _xmlDoc.CreateElement(name);
    }
    public bool InsertElement(XmlElement node)
    {
      if (_state != States.Success)
      {
        if(!_canContinueOnError)
          return false;
      }

      bool bRes = false;

      if (node != null)
      {
        // Nodes flagged Deleted with 1 or true, in any letter case, return true without writing
        // and without being counted.
        XmlAttribute xaDeleted = node.Attributes["Deleted"];
        if (xaDeleted != null && xaDeleted.Value != null)
        {
          bool isDeleted = ((xaDeleted.Value == "1") || (xaDeleted.Value.ToLower() == "true"));
          if (isDeleted)
            return true;
        }
      }

      if (_entityTransfer != null)
      {
        try
        {
          string uniqueID = getUniqueID(node);

          foreach (PrecompiledDataTransformElement pdte in _precompiledTranforms)
          {
            bool saveLoadFile = true;
            string inputFilePath = string.Empty;
            if (saveLoadFile)
            {
              // The input node is saved before transforming and deleted only after a commit, so it
              // stays in SourceFiles when the transform yields nothing or the write fails.
              inputFilePath = saveXmlInshopNodeToFile(node, "SourceFiles", "Exported-");
            }

            List<MemoryStream> streams = _connector.DataTransformator.TransformElement(false, pdte, node);
            if (streams.Count > 0)
            {

              try
              {
                // All tables produced by one transform share one transaction: commit after the
                // last one, roll back on any failure.
                _sqlProvider.DBEngine.BeginTransaction();
                // Incremented before use, so output files are numbered from 2: the first stream
                // gives index 2.
                int index = 1;
                foreach (MemoryStream stream in streams)
                {
                  ++index;
                  string outputFilePath = string.Empty;
                  if (saveLoadFile)
                  {
                    outputFilePath = saveXmlNodeToFile(stream, "TargetFiles", "Transformed-", node.Name, index, uniqueID);
                  }

                  // Rewinds so the table loads from the first byte.
                  stream.Seek(0, SeekOrigin.Begin);

                  SQLObjectTable objTable = null;
                  try
                  {
                    objTable = SQLObjectTable.Load(stream);
                    bool isObjTableEmpty = false;
                    if (!objTable.IsEmpty())
                    {
                      if (!isObjTableEmpty)
                      {
                        _sqlProvider.SaveObjTable(objTable, _sqlOptionParams);
                      }
                    }
                  }
                  catch (Exception ex)
                  {
                    if (!saveLoadFile)
                    {
                      outputFilePath = saveXmlNodeToFile(stream, "TargetFiles", "Error-", node.Name, index, uniqueID);
                    }

                    #region Debug code SQLObjectTable save
                    // Diagnostics are added to the exception's Data under SqlCommand, SqlObj and
                    // SqlOptionParams. Each addition is wrapped so that a failure here cannot
                    // replace the original error.
                    try
                    {
                      if (objTable != null && !objTable.IsEmpty())
                        ex.Data.Add("SqlCommand", objTable.CommandText);
                    }
                    catch
                    {

                    }

                    try
                    {
                      if (stream != null)
                      {
                        stream.Seek(0, SeekOrigin.Begin);
                        StreamReader reader = new StreamReader(stream);
                        string value = reader.ReadToEnd();

                        ex.Data.Add("SqlObj", value);
                      }
                    }
                    catch
                    {

                    }

                    try
                    {
                      string sSqlOptionsWraper = string.Empty;
                      foreach (SqlParameter sp in _sqlOptionParams)
                        sSqlOptionsWraper += "(" + sp.ParameterName + ":" + sp.Value + ")";

                      ex.Data.Add("SqlOptionParams", sSqlOptionsWraper);
                    }
                    catch
                    {

                    }
                    #endregion

                    #region Exception level 3 (transform -> read -> write)
                    throw ex;
                    #endregion
                  }
                }

                _sqlProvider.DBEngine.CommitTransaction();

                if (saveLoadFile)
                {
                  if (File.Exists(inputFilePath))
                    File.Delete(inputFilePath);
                }
              }
              catch (Exception ex)
              {
                // Undoes every table saved for this transform before passing the error on.
                _sqlProvider.DBEngine.RollbackTransaction();

                if (!saveLoadFile)
                {
                  saveXmlInshopNodeToFile(node, "SourceFiles", "Error-");
                }
                #region Exception level 2 (transform -> read)
                throw ex;
                #endregion
              }
            }
          }
          bRes = true;
        }
        catch (Exception ex)
        {
          // Cleared here, so the error below is logged and false is returned instead of being
          // rethrown.
          _breakOnFailed = false;
          
          #region Debug code XmlNode
          // The failing node is briefly attached to the writer's document so that it can be saved
          // to a stream and logged, then detached again.
          MemoryStream stream = new MemoryStream();
          _xmlDoc.AppendChild(node);
          _xmlDoc.Save(stream);
          _xmlDoc.RemoveChild(node);
          stream.Seek(0, SeekOrigin.Begin);

          StreamReader reader = new StreamReader(stream);
          LogManager.TransformMessage(MessageType.Error, string.Format("Input node: {0}", reader.ReadToEnd()));
          try
          {
            if (ex.Data.Contains("SqlCommand"))
            {
              LogManager.TransformMessage(MessageType.Error, string.Format("SqlCommand: {0}", ex.Data["SqlCommand"]));
            }
            if (ex.Data.Contains("SqlObj"))
            {
              LogManager.TransformMessage(MessageType.Error, string.Format("SqlObj: {0}", ex.Data["SqlObj"]));
            }
            if (ex.Data.Contains("SqlOptionParams"))
            {
              LogManager.TransformMessage(MessageType.Error, string.Format("SqlOptionParams: {0}", ex.Data["SqlOptionParams"]));
            }
          }
          catch
          {

          }
          #endregion

          _state = States.Failed;

          ActionsIdentifier action = ActionsIdentifier.TransformData;
          if (ex is System.Data.SqlClient.SqlException)
          {
            action = ActionsIdentifier.DataProviderUpdateData;
          }

          if (_breakOnFailed)
          {
            _connector.ExecuteExportElementFailed(action, _myChannel, ex);
            throw;
          }
          else
          {
            LogManager.TransformMessage(MessageType.Error, ex.GetBaseException().Message, ex);
            bRes = false;
          }

        }
      }
      ++_Count;
      return bRes;
    }

    /// <summary>
    /// Returns the trimmed UniqueID attribute, e.g. " 42 " gives "42", or an empty string when it
    /// is absent.
    /// </summary>
    private static string getUniqueID(XmlNode node)
    {
      string sID = string.Empty;
      XmlNode uniqueIDAtt = node.SelectSingleNode("@UniqueID");
      if (uniqueIDAtt != null)
        sID = uniqueIDAtt.InnerText.Trim();

      return sID;
    }

    /// <summary>
    /// Writes the stream's contents as prefix, name, index and id joined by dashes, e.g.
    /// Transformed-Order-2-42.xml, under the log folder, creating the folder and overwriting any
    /// existing file. GetBuffer with Length ignores the stream position.
    /// </summary>
    private string saveXmlNodeToFile(MemoryStream stream, string dir, string namePrefix, string name, int index, string uniqueID)
    {
      if (namePrefix == null)
        namePrefix = string.Empty;

      string sFileName = namePrefix+name + "-" + index.ToString() + "-" + uniqueID + ".xml";
      string sFilePath = Path.Combine(Path.Combine(_connector.Configuration.LogService.CurrentFolder, dir), sFileName);

      string sParentDir = Path.GetDirectoryName(sFilePath);
      if (!Directory.Exists(sParentDir))
        Directory.CreateDirectory(sParentDir);

      using (FileStream fs = new FileStream(sFilePath, FileMode.Create))
      {
        fs.Write(stream.GetBuffer(), 0, (int)stream.Length);
      }

      return sFilePath;
    }
    /// <summary>
    /// Saves the node's outer XML as prefix, name and id, e.g. Exported-Order-42.xml, replacing an
    /// earlier file of that name.
    /// </summary>
    private string saveXmlInshopNodeToFile(XmlNode node, string dir, string namePrefix)
    {
      if (namePrefix == null)
        namePrefix = string.Empty;

      string name = node.Name;
      string uniqueID = getUniqueID(node);

      string sFileName = namePrefix + name + "-" + uniqueID + ".xml";
      string sFilePath = Path.Combine(Path.Combine(_connector.Configuration.LogService.CurrentFolder, dir), sFileName);

      string sParentDir = Path.GetDirectoryName(sFilePath);
      if (!Directory.Exists(sParentDir))
        Directory.CreateDirectory(sParentDir);

      if (File.Exists(sFilePath))
        File.Delete(sFilePath);

      using (StreamWriter fw = new StreamWriter(sFilePath, false))
      {
        fw.Write(node.OuterXml);
      }

      return sFilePath;
    }
    public void CloseRootElement()
    {

    }

    /// <summary>
    /// Does nothing when no entity was found or preparation failed; otherwise reports the final
    /// state and break flag.
    /// </summary>
    public void Save()
    {
      if (_entityTransfer != null)
      {
        _connector.ExecuteExportElementEnd(_myChannel, _entityTransfer, _currentElement, _state, _breakOnFailed);
      }
    }

    public int Count
    {
      get { return this._Count; }
    }
  }
}
