/*
 * Runs a list of XSLT transformations in order, one file each. It raises an event before each
 * item, which can cancel it, and an event after with the item's result. TransformFile resolves
 * relative paths against the configured directories, creates the output folder, compiles the
 * stylesheet with document() and script enabled, and writes output in code page 1250. Errors are
 * caught into Error and xsl:message texts are collected into Messages. Both are reset on each call
 * to TransformFile, so afterwards they describe only the most recent call.
 */
namespace Quaretix.InShop.DataExchange
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;
  using System.Xml.Xsl;
  using Quaretix.InShop.DataTransfer;

	internal class XslTransformWorker
	{
    #region Events and delegates

    public event BeforeTransformationDelegate BeforeTransformation;
    public event AfterTransformationDelegate AfterTransformation;
    #endregion

    #region Fields

    public Exception Error;
    public bool AllowLongPathNames;
    public readonly List<string> Messages = new List<string>();
    public string XslInputDir;
    public string XslTransformationTemplatesDir;
    public string XslOutputDir;

    #endregion

    #region Private methods

    private EnumFinishState TransformFile(XslTransformationData TransformationData)
    {
      string InputFile;
      string TransformationTemplate;
      string OutputFile;
      string OutputDir;

      XsltArgumentList XsltArguments;
      XslCompiledTransform XsltTransformator;
      XsltSettings XslSettings;
      XsltMessageEncounteredEventHandler EncounteredMessage = null;

      // Cleared at the start of every call so that results from an earlier file do not carry over.
      Messages.Clear();
      Error = null;

      try
      {
        // A null entry, or one missing any of its three paths, counts as Ignored rather than as an
        // error.
        if (TransformationData != null)
        {
          //Kontrola zadanych cest potrebnych k provedeni transformace
          if (string.IsNullOrEmpty(TransformationData.InputFile)
            || string.IsNullOrEmpty(TransformationData.TransformationTemplate)
            || string.IsNullOrEmpty(TransformationData.OutputFile))
            return EnumFinishState.Ignored;

          // A relative path is joined to its directory, and a rooted path or an unset directory
          // keeps the path as given. For example, XslInputDir C:\in and input a.xml give
          // C:\in\a.xml.
          if (!(string.IsNullOrEmpty(XslInputDir))
            && !(Path.IsPathRooted(TransformationData.InputFile)))
            InputFile = Path.Combine(XslInputDir, TransformationData.InputFile);
          else
            InputFile = TransformationData.InputFile;

          if (!(string.IsNullOrEmpty(XslTransformationTemplatesDir))
            && !(Path.IsPathRooted(TransformationData.TransformationTemplate)))
            TransformationTemplate = Path.Combine(XslTransformationTemplatesDir, TransformationData.TransformationTemplate);
          else
            TransformationTemplate = TransformationData.TransformationTemplate;

          if (!(string.IsNullOrEmpty(XslOutputDir))
            && !(Path.IsPathRooted(TransformationData.OutputFile)))
            OutputFile = Path.Combine(XslOutputDir, TransformationData.OutputFile);
          else
            OutputFile = TransformationData.OutputFile;

          //Vytvoreni adresare pro vystupni soubor
          OutputDir = Path.GetDirectoryName(OutputFile);
          if (!(System.IO.Win32.DirectoryFunctions.Exists(OutputDir, AllowLongPathNames)))
            System.IO.Win32.DirectoryFunctions.CreateDirectory(OutputDir, AllowLongPathNames);

          //Transformace nesmi byt soubor sam sebe
          if (string.Compare(InputFile, OutputFile, true) == 0)
            throw (new Exception("Zdroj a cil transformace nemohou byt shodne: " + InputFile));

          //Priprava parametru pro transformaci
          XsltArguments = new XsltArgumentList();
          // Template parameters and extension objects are optional, and a null list adds nothing.
          if (TransformationData.TemplateParams != null)
          {
            foreach (XsltParam XParam in TransformationData.TemplateParams)
            {
              XsltArguments.AddParam(XParam.Name, XParam.Namespace, (XParam.Value as object));
            }
          }
          if (TransformationData.ExtensionObjects != null)
          {
            foreach (XsltExtensionObject XParam in TransformationData.ExtensionObjects)
            {
              XsltArguments.AddExtensionObject(XParam.Namespace, (XParam.ExtensionObject as object));
            }
          }

          //Priprava pro transformaci
          XsltTransformator = new XslCompiledTransform();
          // The two true arguments enable the document() function and embedded script. The
          // XmlUrlResolver resolves the stylesheet's includes and imports.
          XslSettings = new XsltSettings(true, true);
          XsltTransformator.Load(TransformationTemplate, XslSettings, new System.Xml.XmlUrlResolver());

          // Collects the text of each xsl:message into Messages while the transform runs.
          EncounteredMessage = delegate(object sender, XsltMessageEncounteredEventArgs e)
          {
            Messages.Add(e.Message);
          };

          //Transformace
          XsltArguments.XsltMessageEncountered += EncounteredMessage;
          try
          {
            // Overwrites any existing output file (append is false) and encodes it with Windows
            // code page 1250.
            using (TextWriter Writer = new StreamWriter(OutputFile, false, Encoding.GetEncoding(1250)))
            {
              XsltTransformator.Transform(InputFile, XsltArguments, Writer);
            }
          }
          finally
          {
            // The handler is detached even when the transform throws, so the argument list keeps
            // no reference to it.
            XsltArguments.XsltMessageEncountered -= EncounteredMessage;
          }
          return EnumFinishState.Succeeded;
        }
        else
          return EnumFinishState.Ignored;
      }
      catch (Exception e)
      {
        // Any exception from path handling, directory creation, compiling or transforming is
        // stored in Error and reported as Failed instead of propagating.
        Error = e;
        return EnumFinishState.Failed;
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Stops and returns at the first item that ends Canceled or Failed, skipping the rest.
    /// Otherwise it returns Succeeded after the loop.
    /// </summary>
    public EnumFinishState ProcessTransformations(XslTransformationList XslTransformations)
    {
      EnumFinishState _Result = EnumFinishState.None;
      EnumFinishState _InternalResult;
      bool _Cancel;
      foreach (XslTransformationData TransformationData in XslTransformations)
      {
        _InternalResult = EnumFinishState.None;
        try
        {
          OnBeforeTransformation(TransformationData, out _Cancel);

          if (_Cancel)
            _InternalResult = EnumFinishState.Canceled;
          else
            _InternalResult = TransformFile(TransformationData);
        }
        finally
        {
          // The after-event fires in finally. If the before-event handler throws, handlers see
          // None and the exception then leaves this method.
          OnAfterTransformation(_InternalResult);
        }

        // A Warning already held is kept when later items end Ignored or Succeeded; any other
        // state replaces it.
        if (!(_Result == EnumFinishState.Warning && (_InternalResult == EnumFinishState.Ignored || _InternalResult == EnumFinishState.Succeeded)))
        {
          _Result = _InternalResult;
        }
        if (_Result == EnumFinishState.Canceled || _Result == EnumFinishState.Failed)
          return _Result;
      }
      return EnumFinishState.Succeeded;
    }
    private void OnBeforeTransformation(XslTransformationData Transformation, out bool Cancel)
    {
      // With no handler attached nothing can cancel, so every item goes on to TransformFile.
      if (BeforeTransformation != null)
      {
        BeforeTransformationEventArgs _Args = new BeforeTransformationEventArgs(Transformation.Name);
        BeforeTransformation(this, _Args);
        Cancel = _Args.Cancel;
      }
      else
        Cancel = false;
    }

    private void OnAfterTransformation(EnumFinishState State)
    {
      if (AfterTransformation != null)
      {
        AfterTransformation(this, new AfterTransformationEventArgs(State));
      }
    }
    #endregion
  }
}
