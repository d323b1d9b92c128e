/*
 * Converts CSV input files into XML import files, one per root node of the import CSV schema.
 * ProcessAction walks those root nodes, picks a transform object created by reflection, may create
 * a missing input file, and opens a CsvReader through PrepareTransform. TransformCSVFile then
 * writes one XML fragment per record by recursing through WriteNode, and logs failed records into
 * the error table. Transform objects are reached only by method name: GenerateFile,
 * initImportTable, initImportTable2, SetupActualRow and CanReadRow are each skipped when absent,
 * while a missing per-node TransformOperation throws. Records that share a UniqueID are finally
 * folded together by MergeXml.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Reflection;

using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.Misc.General;
using ZI3DElib;
using System.Collections.Specialized;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// One instance handles every root node of the schema, so csvReader, the transform objects,
	/// colls and _collectionIndex are rewritten per file and per record, and the type cache lives
	/// across all files.
	/// </summary>
	public class CSVTransform : BaseExchangeAction
	{
		UserData _Data;
		BusinessCore _Core;
		ExchangeConfig _ExchCfg;
		

		/// <summary>
		/// Opened by PrepareTransform for the current input file; TransformCSVFile advances it, and
		/// WriteNode and GetUniqueID read fields of its current record by index.
		/// </summary>
		LumenWorks.Framework.IO.Csv.CsvReader csvReader;
		string _CurrentCsvFileName;
		Encoding _CurrentCsvFileEncoding;
		/// <summary>
		/// Shared transform objects keyed by type, filled on first use and kept for the rest of
		/// this instance, so state a shared object holds carries over between root nodes.
		/// </summary>
		Dictionary<Type, object> transformObjectsCache;
		ImportErrorTable _ErrorTable;
		
		/// <summary>
		/// Last unique ID resolved while writing the current record; reset per record and passed to
		/// the error table when that record fails.
		/// </summary>
		string _CurrentUniqueID;

		public CSVTransform(BusinessCore core, UserData data, ExchangeConfig exchangeConfig, ImportErrorTable ErrorTable)
		{
			this._Core = core;
			this._Data = data;
			this._ExchCfg = exchangeConfig;
			this.transformObjectsCache = new Dictionary<Type, object>();
			this._ErrorTable = ErrorTable;
		}

		protected override void Load()
		{
			// One progress step per schema root node; the error table is created before base.Load
			// runs.
			this._Count = this._Data.ImportCSVSchema.DocumentElement.ChildNodes.Count;
			this._ErrorTable.Create();
			base.Load();
		}

		/// <summary>
		/// Property names of the collections written for the current file; MergeXml uses them to
		/// combine records that share a UniqueID, and the collection is cleared at the start of
		/// each file.
		/// </summary>
		StringCollection colls = new StringCollection();
		object mainTransformObject = null;
		//master-detail transformace proste pouziva dve metody transformace pro jeden zaznam
		//mainTransformObject je master ktery vraci jen UniqueId a actualTransformObject je detail
		object actualTransformObject = null;
		/// <summary>
		/// Index of the collection item being written, or -1 outside any collection;
		/// Bind.getListIndex uses it to pick the column for that item.
		/// </summary>
		int _collectionIndex = -1;
		protected override EnumFinishState ProcessAction()
		{
			// A configured assembly must load or an exception is thrown, but an unknown type name
			// yields null from GetType(…, false), and then no main transform object is created at
			// all.
			Type mainType = typeof(CSVImportConversions);
			if (!string.IsNullOrEmpty(this._Data.TxtTransformAssembly)  && !string.IsNullOrEmpty(this._Data.TxtTransformType))
			{
				Assembly mainTransformAssembly = Assembly.Load (this._Data.TxtTransformAssembly);
				if (mainTransformAssembly == null)
					throw new ApplicationException (string.Format (System.Globalization.CultureInfo.InvariantCulture, "Assembly '{0}' not found.", this._Data.TxtTransformAssembly));

				mainType = mainTransformAssembly.GetType(this._Data.TxtTransformType, false);
			}

            var cz3 = new ZI3DElib.ZI3Context (_Data.LocalInDir, _Data.ImportFromInshop3, _Data.CSVImportPictureFile, _Core.DBEngineMod);

            // Price lists and the default country that are not set are passed to the context as
            // empty strings, not null.
            cz3.DefaultCountry = _Core.PriceModule.DefaultCountry == null ? string.Empty : _Core.PriceModule.DefaultCountry.UniqueID;
            cz3.PriceCatA      = _Core.ImportEndPriceListA        == null ? string.Empty : _Core.ImportEndPriceListA.UniqueID;
            cz3.PriceCatB      = _Core.ImportEndPriceListB        == null ? string.Empty : _Core.ImportEndPriceListB.UniqueID;
            cz3.PriceCatC      = _Core.ImportEndPriceListC        == null ? string.Empty : _Core.ImportEndPriceListC.UniqueID;
            cz3.PriceCatD      = _Core.ImportEndPriceListD        == null ? string.Empty : _Core.ImportEndPriceListD.UniqueID;

			// The main transform object is built with the context as its only constructor
			// argument.
			if (mainType != null)
				mainTransformObject = Activator.CreateInstance (mainType, new object[]{cz3});
            
			EnumFinishState result = default(EnumFinishState);
            foreach (XmlNode rootNode in this._Data.ImportCSVSchema.DocumentElement.ChildNodes)
            {
                // Without a transform type attribute the node uses the main object; otherwise a
                // new object of that type is built with the main object as its constructor
                // argument.
                string transformTypeName = CSVRootNode.GetAttributeTransformObjectType(rootNode);
                if (string.IsNullOrEmpty(transformTypeName)) {
                    this.actualTransformObject = this.mainTransformObject;
                } else {
                    Type transformType = Type.GetType(transformTypeName);
                    
                    // With the share attribute, later nodes naming the same type reuse the first
                    // instance from transformObjectsCache instead of constructing another.
                    if (CSVRootNode.GetAttributeShareTransformObject(rootNode)){
                        if (!this.transformObjectsCache.ContainsKey(transformType)){
                            this.transformObjectsCache.Add(transformType, Activator.CreateInstance(transformType, new object[]{this.mainTransformObject}));
                        }
                        this.actualTransformObject = this.transformObjectsCache[transformType];
                    } else {
                        this.actualTransformObject = Activator.CreateInstance(transformType, new object[] { this.mainTransformObject });
                    }
                }

                String inputFile    = CSVRootNode.GetAttributeInputFile        (rootNode);
                // InputFile takes precedence over ImportFile; either is relative to LocalInDir.
                String input        = Path.Combine(_Data.LocalInDir, string.IsNullOrEmpty(inputFile) ? CSVRootNode.GetAttributeImportFile(rootNode) : inputFile);
                
                // GenerateFile, when the transform object has it, runs before the existence check,
                // so it can produce the input file itself.
                var generateFileOp  = actualTransformObject != null ? actualTransformObject.GetType().GetMethod("GenerateFile") : null;
                if (generateFileOp != null){
                    generateFileOp.Invoke (actualTransformObject, new object[]{input});
                }
                
                bool enableDefaultUsage     = CSVRootNode.GetAttributeEnableDefaultFileUsage (rootNode);
                bool inputExists            = File.Exists(input);

                // A missing file is replaced only when default usage is enabled: a default file
                // name throws NotSupportedException, default content is written as UTF-8, and
                // otherwise an empty file is created.
                if (!inputExists && enableDefaultUsage) {

                    String defaultFileName      = CSVRootNode.GetAttributeDefaultFileName     (rootNode);
                    String defaultFileContent   = CSVRootNode.GetAttributeDefaultFileContent  (rootNode);

                    if (!string.IsNullOrEmpty (defaultFileName)) {
                        throw new NotSupportedException("Default file name is not supported.");
                    } else if (!string.IsNullOrEmpty (defaultFileContent)) {
                        using (FileStream stream = File.Create(input)) {
                            byte[] info = new UTF8Encoding(true).GetBytes(defaultFileContent);
                            stream.Write(info, 0, info.Length);
                        }
                        inputExists = true;
                    } else {
                        //create blank file just
                        using (FileStream stream = File.Create(input)) { }
                        inputExists = true;
                    }
                }
                
                // A missing input without default usage is skipped and leaves result untouched.
                if (inputExists) {

                    String quote            = this._Data.TxtExportAttribs.IdiomSeparator;
                    LumenWorks.Framework.IO.Csv.QuoteHandlingMethod quoteHandling = LumenWorks.Framework.IO.Csv.QuoteHandlingMethod.Always;

                    if (actualTransformObject != null) {
                        var initImportTableOp = actualTransformObject.GetType().GetMethod("initImportTable");
                        if (initImportTableOp != null) {
                            // initImportTable can change quote and quoteHandling through
                            // by-reference parameters; reflection writes such values back into
                            // oparray, which is why they are read from it after Invoke.
                            object[] oparray = new object[] {Path.GetFileNameWithoutExtension (input), quote, quoteHandling};
                            initImportTableOp.Invoke(actualTransformObject, oparray);
                            quote = (string)(oparray[1]);
                            quoteHandling = (LumenWorks.Framework.IO.Csv.QuoteHandlingMethod)(oparray[2]);
                        }
                    }

                    var csvRootNode = this.PrepareTransform(rootNode, input, quote, quoteHandling);

                    // The progress total is the physical line count of the file, header line
                    // included, so it can differ from the number of records that are read.
                    this.Next(Path.GetFileName(input), File.ReadAllLines(input).Length, out this._Cancel, EnumFinishState.OK);
                    
                    if (this._Cancel) 
                        return EnumFinishState.UserCancel;
                    
                    EnumFinishState resultDetail = this.TransformCSVFile(csvRootNode, input, Path.Combine(_Data.LocalInDir, Path.GetFileNameWithoutExtension(csvRootNode.ImportFile) + ".xml"));

                    // The first file's result is always taken, and any later non-OK result
                    // replaces it; for example OK, OKWithErrors, OK ends as OKWithErrors.
                    if (resultDetail != EnumFinishState.OK || result == default(EnumFinishState)) result = resultDetail;

                    this.RunFinishSubAction(resultDetail);
                    // Only CriticalError and DeniedAcces stop the remaining root nodes; any other
                    // failure moves on to the next file.
                    if (result == EnumFinishState.CriticalError || result == EnumFinishState.DeniedAcces) break;
                }
            }
			return result;
		}

		private CSVRootNode PrepareTransform(XmlNode rootNode, string csvFileName, string quote, LumenWorks.Framework.IO.Csv.QuoteHandlingMethod quoteHandling)
		{
			// Defaults used when the configuration supplies nothing: a double-quote text
			// qualifier, a backslash escape, '#' for comment lines and ';' as the separator.
			char textQualifier = '"';
			char escape = '\\';
			char comment = '#';
			char separatorChar = ';';
			 
	     	// Only the first character of the configured separator or quote is used.
	     	if (this._Data.TxtExportAttribs.ColumnSeparator.Length > 0) separatorChar = this._Data.TxtExportAttribs.ColumnSeparator[0];
			if (!string.IsNullOrEmpty(quote)) textQualifier = quote[0];
			
			Encoding fileEncoding = StaticFunctions.GetFileEncoding(csvFileName); ;

			this.csvReader = new LumenWorks.Framework.IO.Csv.CsvReader(new StreamReader(csvFileName, fileEncoding), this._Data.TxtExportAttribs.ColumnLabelsEnabled, separatorChar, textQualifier, quoteHandling, escape, comment, true);
			// Records with too few fields give empty strings for the missing ones instead of
			// raising an error.
			this.csvReader.MissingFieldAction = LumenWorks.Framework.IO.Csv.MissingFieldAction.ReplaceByEmpty;

			this._CurrentCsvFileName = csvFileName;
			this._CurrentCsvFileEncoding = fileEncoding;

			string[] list;
			// Without a header row the columns are named Column0, Column1 and so on; for three
			// fields that is Column0, Column1, Column2. WriteNode and GetUniqueID build the same
			// names.
			if (this._Data.TxtExportAttribs.ColumnLabelsEnabled)
			{
				list = this.csvReader.GetFieldHeaders();
			}
			else
			{
				list = new string[this.csvReader.FieldCount];
				for (int i = 0; i < this.csvReader.FieldCount; i++) list[i] = "Column" + i.ToString();
			}
	
			return new CSVRootNode(rootNode, this._Core, list);
		}
		
		//prepise vstupni soubor na vystupni xml
		private EnumFinishState TransformCSVFile(CSVRootNode csvRootNode, string inputFile, string outputFile)
		{
			EnumFinishState result = EnumFinishState.OK;
			bool atLeastOneNodeFail = false;
			// Any earlier output is deleted first, so a denied node leaves no XML file behind.
			if (File.Exists(outputFile)) File.Delete(outputFile);
			this.colls.Clear();

		    string picture0 = null, picture5 = null;
			//identifikace sloupcu pro soubor
		    if (csvRootNode.SubType == typeof (Product))
		    {
		        if (this.actualTransformObject != null)
		        {
		            csvRootNode.FindPictureColumnNames(ref picture0, ref picture5);
		        }
		    }


            var initImportTable2 = this.actualTransformObject != null ? this.actualTransformObject.GetType().GetMethod("initImportTable2") : null;
            if (initImportTable2 != null)
            {
                initImportTable2.Invoke(this.actualTransformObject, new object[] {picture0, picture5});
            }
		    
			//export do xml je neplatna operace pro CSV souboru, ktere generuji linkovaci tabulku
			if (csvRootNode.BindEnabled)
			{
				// Output is written only for nodes with binding enabled; the reader is disposed in
				// the finally block of this branch.
				using (XmlWriter firmyWriter = new XmlTextWriter(outputFile, Encoding.UTF8))
				{
				  try
				  {
					firmyWriter.WriteStartDocument();
					firmyWriter.WriteStartElement("DATA");
					string xmlMode = null;

                    EnumExchangeMode importMode = this._Data.ExchangeMode;

                    // In InShop3 emulation a mode set on the root node overrides the configured
                    // exchange mode.
                    if (this._Data.InShop3Emulation)
                    {
                        if (csvRootNode.ImportModeForInShop3Emulation.HasValue)
                            importMode = csvRootNode.ImportModeForInShop3Emulation.Value;
                    }

					// Fixed maps to "changes" and All to "all", or to "bind_changes" and "bind"
					// when the node asks for bind import mode; any other mode throws before any
					// record is read.
					switch(importMode)
					{
						case EnumExchangeMode.Fixed:
							xmlMode = csvRootNode.SetBindImportMode ? "bind_changes" : "changes";
							break;
						case EnumExchangeMode.All:
							xmlMode = csvRootNode.SetBindImportMode ? "bind" : "all";
							break;
                        default:
                            throw new Exception("Unsupported exchange mode: " + _Data.ExchangeMode.ToString());
					}
					firmyWriter.WriteAttributeString("Mode", xmlMode);

                    this.colls.Clear();

                    // SetupActualRow is looked up on the main object and CanReadRow on the actual
                    // object, so a master can prepare state for each record that the detail object
                    // then filters.
                    var setupActualRowOp = this.mainTransformObject != null ? this.mainTransformObject.GetType().GetMethod("SetupActualRow") : null;
                    var canReadRowOp = this.actualTransformObject != null ? this.actualTransformObject.GetType().GetMethod("CanReadRow") : null;
                    
                    while (this.csvReader.ReadNextRecord())
                    {
                        this._CurrentUniqueID = string.Empty;
                        
                        // Each record is written into its own buffer and copied to the file only
                        // after it succeeds, so a record that throws leaves nothing partial in the
                        // output.
                        StringBuilder output = new StringBuilder();
                        XmlWriterSettings writerSettings = new XmlWriterSettings();
                        writerSettings.CloseOutput = true;
                        writerSettings.OmitXmlDeclaration = true;
                        writerSettings.ConformanceLevel = ConformanceLevel.Document;
                        writerSettings.NewLineHandling = NewLineHandling.Entitize;
                        using (XmlWriter innerWriter = XmlWriter.Create(output, writerSettings))
                        {
                            if (setupActualRowOp != null)
                            {
                                // SetupActualRow runs before CanReadRow for every record,
                                // including records that are then filtered out.
                                setupActualRowOp.Invoke(this.mainTransformObject, new object[] {this.csvReader});
                            }

                            try
                            {
                                // When CanReadRow returns false no node is written, and the empty
                                // buffer is appended.
                                if (canReadRowOp == null || (bool) canReadRowOp.Invoke(this.actualTransformObject, new object[] {this.csvReader}))
                                    this.WriteNode(csvRootNode, innerWriter);
                                innerWriter.Close();
                                firmyWriter.WriteRaw(output.ToString());
                            }
                            catch(Exception ex)
                            {
                                atLeastOneNodeFail = true;
                                this._ErrorTable.WriteError(ex, this._CurrentUniqueID, 0, "CSV transformace", "CSV="+Path.GetFileName(inputFile)+":"+ (this.csvReader.CurrentRecordIndex + (this.csvReader.HasHeaders ? 2 : 1)).ToString() );
                            }
                        }

                        // Cancelling stops reading records, but the DATA element and the document
                        // are still closed after the loop.
                        this.Progress(this.csvReader.CurrentRecordIndex, string.Empty, out _Cancel);
                        if (this._Cancel) break;
                    }
					firmyWriter.WriteEndElement();
					firmyWriter.Flush();
					firmyWriter.WriteEndDocument();
                    // Record failures do not stop the file; they only change the result to
                    // OKWithErrors.
                    if (atLeastOneNodeFail)
                        result = EnumFinishState.OKWithErrors;
                    else
                        result = EnumFinishState.OK;
				  }
				  finally
				  {
					this.csvReader.Dispose();
				  }
				}
			}
			else
			{
				// Nodes with binding disabled produce no XML and report Denied.
				result = EnumFinishState.Denied;
			}
            // Merging runs only when at least one collection was written, after the XML writer has
            // been closed.
            if (this.colls.Count > 0) this.MergeXml(outputFile, this.colls);
            return result;
		}
		
		private string GetUniqueID(int listindex, string referproperty, string typeName, CSVNode referNode)
		{
			// Raw field value of the current record, used as the lookup key for the external ID.
			object value = this.csvReader[listindex];
            bool noEmptyItemReferColumn = false;            
			
			if (!string.IsNullOrEmpty(referNode.TransformOperation) && this.actualTransformObject != null)
			{
				MethodInfo op = this.actualTransformObject.GetType().GetMethod(referNode.TransformOperation);
				if (op == null) throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "TransformOperation method {0}.{1}.{2} not exists.", this.actualTransformObject.GetType().AssemblyQualifiedName, this.actualTransformObject.GetType().FullName, referNode.TransformOperation));
				// Without headers the name comes from referNode.Bind.ListIndex rather than from
				// listindex.
				string name = this.csvReader.HasHeaders ? this.csvReader.GetFieldHeaders()[listindex] : "Column" + referNode.Bind.ListIndex.ToString();
                object[] args = new object[] { name, referproperty, value, referNode.SubType, noEmptyItemReferColumn };
                value = op.Invoke(this.actualTransformObject, args);
                // The operation can set the fifth, by-reference argument to true; the value then
                // becomes empty and no ID is resolved.
                noEmptyItemReferColumn = (bool)args[4];
                value = noEmptyItemReferColumn ? string.Empty : XmlFormatter.Format(value);
			}
			else
			{
				//cannot format value because it's probably just part of composite
                //For example I have form IN3 level@top rootid /lang/standard/...Id so how to format it before I got full ID?
				value = this.ConvertValue(referNode, value.ToString());
			}
			// Empty values resolve to an empty ID without touching the external ID map.
			if (string.IsNullOrEmpty(value as string)) return string.Empty;
			//
			string result = this._Core.GetExternalIDByProperty(typeName, referproperty, value);
			// When no ID is known for this type, property and value, a new GUID in "N" format (32
			// hex digits, no hyphens) is created and registered with the core under the same three
			// keys.
			if (string.IsNullOrEmpty(result))
			{
				result = Guid.NewGuid().ToString("N");
				this._Core.AddExternaIDByProperty(typeName, referproperty, value, result);
			}
			return result;
		}
		
		/// <summary>
		/// Returns the value unchanged; both branches that have no transform operation pass through
		/// it.
		/// </summary>
		private string ConvertValue(CSVNode node, string value)
		{
			return value;
		}

        private void WriteNode(CSVNode node, XmlWriter writer)
        {
            // Nodes with binding disabled, and so their children, produce nothing.
            if (!node.BindEnabled) return;

            switch (node.ItemTypeEnum)
            {
                case CSVNode.EnumObjectType.NORMAL:
                    // The element is written at the end only when this flag is false: a constant
                    // value clears it, a transform operation decides through its fifth argument,
                    // and otherwise it stays true and nothing is written.
                    bool writeValueAsXmlElement = true;
                    string fieldName = null;
                    object val = null;
                    try
                    {
                        if (!string.IsNullOrEmpty(node.ConstantValue))
                        {
                            val = node.ConstantValue;
                            writeValueAsXmlElement = false;
                        }
                        else if (node.Bind != null)
                        {
                            // Outside a collection _collectionIndex is -1; inside one,
                            // getListIndex resolves the column for the current item.
                            int index = node.Bind.getListIndex(this._collectionIndex);
                            fieldName = this.csvReader.HasHeaders ? this.csvReader.GetFieldHeaders()[index] : "Column" + index.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            val = node.FieldNameIsValue ? fieldName : csvReader[index];

                            // An empty operation is replaced by getField on the node itself, so
                            // the change persists for every later record; a null operation is not
                            // replaced.
                            if (node.TransformOperation == string.Empty) node.TransformOperation = "getField";

                            if (this.actualTransformObject != null)
                            {
                                MethodInfo op = this.actualTransformObject.GetType().GetMethod(node.TransformOperation);
                                if (op == null) throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "TransformOperation method {0}.{1}.{2} not exists.", this.actualTransformObject.GetType().AssemblyQualifiedName, this.actualTransformObject.GetType().FullName, node.TransformOperation));

                                object[] args = new object[] { fieldName, node.XmlNode.Name, val, node.SubType, writeValueAsXmlElement };

                                val = op.Invoke(this.actualTransformObject, args);
                                val = XmlFormatter.Format(val);
                                // A null fifth argument after the call counts as false, so the
                                // value is written.
                                writeValueAsXmlElement = args[4] != null ? (bool)args[4] : false;
                            }
                            else
                            {
                                val = this.ConvertValue(node, val.ToString());
                            }

                            // With SkipEmpty, a null or empty-string value throws ESkipEmptyValue;
                            // values of other types pass. A collection loop swallows it, while at
                            // record level it is logged as a record error.
                            if (node.SkipEmpty && !(val != null && (!(val is string) || !string.IsNullOrEmpty((string)val)))) throw new ESkipEmptyValue();
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(node.DefaultValue))
                            {
                                String defaultVal = node.DefaultValue;

                                Boolean defaultValSet = false;

                                // A default of the form "Name()" calls that method on the
                                // transform object; the Length check requires something before the
                                // parentheses, and the name is trimmed. Any other default, or one
                                // without a transform object, is used literally.
                                if (actualTransformObject != null 
                                    && defaultVal.EndsWith("()")
                                    && defaultVal.Length > 2)
                                {
                                    String methName = defaultVal.Substring(0, defaultVal.Length - 2).Trim();
                                    if (!String.IsNullOrEmpty(methName))
                                    {
                                        MethodInfo op = actualTransformObject.GetType().GetMethod(methName);

                                        if (op == null)
                                            throw new Exception(String.Format(System.Globalization.CultureInfo.InvariantCulture, "TransformOperation method {0}.{1}.{2} not exists.", actualTransformObject.GetType().AssemblyQualifiedName, actualTransformObject.GetType().FullName, node.TransformOperation));


                                        // In this branch fieldName and val are still null when
                                        // passed to the method.
                                        object[] args = new object[] {fieldName, node.XmlNode.Name, val, node.SubType, writeValueAsXmlElement};

                                        val = op.Invoke(this.actualTransformObject, args);
                                        val = XmlFormatter.Format(val);
                                        writeValueAsXmlElement = args[4] != null ? (bool) args[4] : false;

                                        defaultValSet = true;
                                    }
                                }

                                if ( ! defaultValSet)
                                    val = defaultVal;
                            }
                        }
                        if (!writeValueAsXmlElement && writer != null) writer.WriteElementString(node.XmlNode.Name.ToUpper(), val != null ? val.ToString() : string.Empty);
                    }
                    catch (Exception ex)
                    {
                        // ESkipEmptyValue passes through unchanged, without diagnostics, for the
                        // collection loop to catch.
                        if (ex is ESkipEmptyValue) throw;

                        try
                        {
                            // Diagnostic data is added to the exception itself; Data.Add throws on
                            // a key that is already present, so the outer empty catch ends
                            // enrichment at the first failure without hiding the original
                            // exception.
                            ex.Data.Add("CsvReader.CurrentRecordIndex", this.csvReader.CurrentRecordIndex);
                            ex.Data.Add("CsvReader.FieldCount", this.csvReader.FieldCount);
                            ex.Data.Add("CsvReader.HasHeaders", this.csvReader.HasHeaders);
                            ex.Data.Add("CsvReader.QuoteHandling", this.csvReader.QuoteHandling);
                            ex.Data.Add("CsvReader-FileName", this._CurrentCsvFileName);
                            if (this._CurrentCsvFileEncoding != null) ex.Data.Add("CsvReader-FileEncoding", this._CurrentCsvFileEncoding.EncodingName + " (CodePage=" + this._CurrentCsvFileEncoding.CodePage + ")");
                            ex.Data.Add("CSVName", fieldName);
                            if (val != null) ex.Data.Add("Value", val.ToString());
                            ex.Data.Add("Node.XmlNode.Name", node.XmlNode.Name);
                            ex.Data.Add("Node.TransformOperation", node.TransformOperation);
                            if (node.SubType != null) ex.Data.Add("Node.SubType", node.SubType.ToString());
                            ex.Data.Add("Node.BindColumn", node.BindColumn);
                            ex.Data.Add("Node.BindEnabled", node.BindEnabled);
                            try
                            {
                                string[] rec = new string[csvReader.FieldCount];

                                csvReader.CopyCurrentRecordTo(rec);
                                for (int recIdx = 0; recIdx < rec.GetLength(0); ++recIdx)
                                {
                                    if (rec[recIdx] != null)
                                    {
                                        // Each field is wrapped in double quotes, and its own
                                        // quotes are escaped with a backslash, before the fields
                                        // are joined with ';'.
                                        rec[recIdx] = '\"' + rec[recIdx].Replace("\"", "\\\"") + '\"';
                                    }
                                }
                                String curLine = String.Join(";", rec);
                                // Rows of 100000 characters or more are stored as their first
                                // 10000 characters behind a short prefix.
                                if (curLine.Length < 100000)
                                    ex.Data.Add("CsvReader-CurrentRow", curLine);
                                else
                                    ex.Data.Add("CsvReader-CurrentRow", "Size of current row exceeded 10000:" + curLine.Substring(0,10000));
                            }
                            catch
                            {
                            }

                        }
                        catch
                        {
                        }

                        // A bare throw rethrows the original exception with its stack trace and
                        // the added data.
                        throw;
                    }
                    break;
                case CSVNode.EnumObjectType.BASEBUSINESSOBJECT:
                    break;
                case CSVNode.EnumObjectType.ISOBJECTBASE:
                    string uniqueid = string.Empty;
                    // Without a ReferNode this node writes nothing.
                    if (node.ReferNode != null)
                    {
                        bool noEmptyItemReferColumn = false;
                        int index = node.ReferNode.Bind.getListIndex(this._collectionIndex);
                        // A unique ID column gives the ID directly, either its cell value or its
                        // column name, while any other reference column is resolved to an ID
                        // through GetUniqueID.
                        if (node.ReferNode is CSVUniqueIDNode)
                        {
                            if (!node.FieldNameIsValue)
                                uniqueid = this.csvReader[index];
                            else
                            {
                                string name = this.csvReader.HasHeaders ? this.csvReader.GetFieldHeaders()[index] : "Column" + index.ToString();
                                uniqueid = name;
                            }
                            if (this.actualTransformObject != null && node.TransformOperation != string.Empty)
                            {
                                // The flag is set to true before the call, so the operation must
                                // clear it for this element to be written; the returned value
                                // becomes the ID.
                                noEmptyItemReferColumn = true;
                                string name = this.csvReader.HasHeaders ? this.csvReader.GetFieldHeaders() [index] : "Column" + index.ToString ();
                                MethodInfo op = this.actualTransformObject.GetType ().GetMethod (node.TransformOperation);
                                if (op == null)
                                    throw new Exception (
                                        "TransformOperation method \"" + 
                                           this.actualTransformObject.GetType ().AssemblyQualifiedName + "." + 
                                           this.actualTransformObject.GetType ().FullName + "." + 
                                           node.TransformOperation + "\" not exists."
                                        );
                                object[] args = new object[]
                                {
                                    name,
                                    node.XmlNode.Name,
                                    uniqueid,
                                    node.ReferNode.SubType,
                                    noEmptyItemReferColumn
                                };
                                uniqueid = (string)op.Invoke (this.actualTransformObject, args);
                                noEmptyItemReferColumn = (bool)args [4];
                            }
                        }
                        else
                        {
                            uniqueid = this.GetUniqueID(index, node.ReferField, node.ItemType.Name, node.ReferNode);
                        }
                        // An empty ID is an error only inside a collection, and not when the
                        // operation set the flag or the node allows skipping; EUniqueIDMissing
                        // then drops just that collection item.
                        if (string.IsNullOrEmpty(uniqueid) && this._collectionIndex >= 0 && !noEmptyItemReferColumn && !node.SkipEmpty)
                        {
                            throw new EUniqueIDMissing();
                        }

                        // Kept so that a failing record is logged with the last ID resolved for
                        // it.
                        this._CurrentUniqueID = uniqueid;

                        // When the flag is still true the whole element, children included, is
                        // left out.
                        if (!noEmptyItemReferColumn)
                        {
                            if (writer != null)
                            {
                                writer.WriteStartElement(node.XmlNode.Name.ToUpper());
                                if (!string.IsNullOrEmpty(uniqueid)) writer.WriteAttributeString("UniqueID", uniqueid);
                            }

                            // The deleted column is read only when the file has headers; a
                            // trimmed, lower-cased value of "1" or "true" adds Deleted="true".
                            if (!string.IsNullOrEmpty(node.BindDeletedColumn))
                            {
                                if (this.csvReader.HasHeaders)
                                {
                                    int delIndex = node.GetBindDeletedColumnIndex(this.csvReader.GetFieldHeaders());
                                    if (delIndex > -1)
                                    {
                                        string del = this.csvReader[delIndex].Trim().ToLower();
                                        if (del == "1" || del == "true")
                                        {
                                            if (writer != null) writer.WriteAttributeString("Deleted", "true");
                                        }
                                    }
                                }
                            }

                            // Children are written only when the ID is not the empty string;
                            // unique ID and deleted children are skipped because they were already
                            // written as attributes.
                            if (uniqueid != string.Empty)
                            {
                                foreach (CSVNode child in node.ChildNodes)
                                {
                                    if (!(child is CSVUniqueIDNode || child is CSVDeletedRecordNode)) this.WriteNode(child, writer);
                                }
                            }

                            if (writer != null) writer.WriteEndElement();
                        }
                    }
                    break;
                case CSVNode.EnumObjectType.BASICCOLLECTION:
                    // Collections are written only when the node itself or one of its children is
                    // bound.
                    if (node.Bind != null || node.HasChildBind)
                    {
                        if (writer != null) writer.WriteStartElement(node.XmlNode.Name);
                        // MaxCount gives the number of items; each pass sets _collectionIndex so
                        // that child binds read that item's columns.
                        int bindCount = node.MaxCount;
                        try
                        {
                            for (int idx = 0; idx < bindCount; idx++)
                            {
                                this._collectionIndex = idx;

                                try
                                {
                                    // With more than one item, a dry pass with a null writer runs
                                    // the children first, so EUniqueIDMissing or ESkipEmptyValue
                                    // drops the item before its element is started. With a single
                                    // item there is no dry pass, and the exception only ends the
                                    // item after the children already written.
                                    if (bindCount > 1)
                                    {
                                        foreach (CSVNode child in node.ChildNodes)
                                        {
                                            this.WriteNode(child, null);
                                        }
                                    }

                                    // Each item element is named after the collection's SubType,
                                    // and unique ID children are skipped inside it.
                                    if (writer != null) writer.WriteStartElement(node.SubType.Name);
                                    try
                                    {
                                        foreach (CSVNode child in node.ChildNodes)
                                        {
                                            if (!(child is CSVUniqueIDNode)) this.WriteNode(child, writer);
                                        }
                                    }
                                    finally
                                    {
                                        if (writer != null) writer.WriteEndElement();
                                    }
                                }
                                catch (EUniqueIDMissing) { }
                                catch (ESkipEmptyValue) { }
                            }
                        }
                        finally
                        {
                            // Resets the index for the rest of the record and closes the
                            // collection element even when an item throws something other than the
                            // two exceptions caught above.
                            this._collectionIndex = -1;
                            if (writer != null) writer.WriteEndElement();
                        }
                        // Each collection property name is recorded once, and only when the whole
                        // collection finished without an exception.
                        if (colls.IndexOf(node.PropertyName) < 0) colls.Add(node.PropertyName);
                    }
                    break;
                default:
                    break;
            }
        }

		/// <summary>
		/// Rewrites the output file so that top-level records with the same UniqueID, compared
		/// case-insensitively, become one record, with the items of the listed collections combined
		/// into it.
		/// </summary>
		private void MergeXml(string document, StringCollection colls)
		{
			XmlDocument exp = new XmlDocument();
			XmlDocument doc = new XmlDocument();

			doc.Load(document);
			// ImportNode with deep set to false copies the root element and its attributes, such
			// as Mode, but none of its records.
			exp.AppendChild(exp.ImportNode(doc.DocumentElement, false));
			

			Hashtable filedHash = new Hashtable();

			foreach (XmlNode xnExport in doc.DocumentElement.ChildNodes)
			{
				object uid = StaticFunctions.GetAttributeValue(xnExport, "UniqueID");
				// Records without a UniqueID attribute are never imported into exp, so they are
				// missing from the saved file.
				if (uid != null && uid.ToString() != string.Empty)
				{
					if (filedHash.ContainsKey(uid.ToString().ToLower()))
					{
						XmlNode xn = (XmlNode)filedHash[uid.ToString().ToLower()];

						// For a repeated UniqueID only the listed collections are combined; each
						// name in colls is used as an XPath relative to the record, and every
						// other field of the repeated record is dropped.
						foreach (string subField in colls)
						{
							XmlNode xnSubExport = xnExport.SelectSingleNode(subField);
							XmlNode xnSub = xn.SelectSingleNode(subField);

							if (xnSubExport != null)
							{
								// If the first record lacks the collection it is copied over
								// whole; otherwise only its items are appended. For example, two
								// records with IDs "AB" and "ab", each holding one item, end as
								// one record with two items.
								if (xnSub == null)
								{
									xnSub = exp.ImportNode(xnSubExport, true);
									xn.AppendChild(xnSub);
								}
								else
								{
									foreach (XmlNode childNode in xnSubExport.ChildNodes)
									{
										XmlNode importedNode = exp.ImportNode(childNode, true);
										xnSub.AppendChild(importedNode);
									}
								}
							}

						}
					}
					else
					{
						// The first record seen for an ID is copied in full and remembered under
						// its lower-cased ID.
						XmlNode xn = exp.ImportNode(xnExport, true);
						filedHash.Add(uid.ToString().ToLower(), xn);
						exp.DocumentElement.AppendChild(xn);
					}
				}
			}

			// The merged document replaces the original output file.
			exp.Save(document);
		}
	}
}
