/*
 * Stores strings in a temporary file and keeps their byte ranges as FilePosition entries, so each
 * string can be read back by its list index. In client mode the file sits under the user's temp
 * folder and stays open for writing from construction; in server mode it sits beside the given
 * file, and each Add opens it briefly. LockFile closes the writer before reads, and DeleteFile
 * closes handles and removes the file in client mode only.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace Quaretix.InShop.DataExchange
{
  internal class XmlCopyStoreList : List<FilePosition>
  {
    private string fileName;
    private bool ServerMode;
    private FileStream _openedFile;
    private TextWriter _textWriter; 
    
    internal XmlCopyStoreList(string FileName, bool ServerMode)
    {
      this.ServerMode = ServerMode; 
      string dir;
      if (ServerMode)
      {
        dir = Path.GetDirectoryName(FileName);
      }
      else
      {
        dir = Path.Combine(Path.GetTempPath(), @"Quaretix\IS4\Temp\import");
        if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);                    
      }

      var name = Path.GetFileNameWithoutExtension(FileName); 
      // The name gets a 14-digit timestamp, so "orders.xml" becomes "orders" plus 14 digits plus
      // ".xml".
      name = name + System.DateTime.Now.ToString("yyyyMMddhhmmss") + ".xml";

      fileName = Path.Combine(dir, name);
      // Deletes a leftover file with the same name so that appending starts empty.
      if (File.Exists(fileName)) File.Delete(fileName);
      

      if (!ServerMode) CreateAndOpenFile(); 
    }

    private void CreateAndOpenFile()
    {
      _openedFile = new FileStream(fileName, FileMode.Append, FileAccess.Write);
      _textWriter = new StreamWriter(_openedFile, System.Text.Encoding.UTF8); 
    }
 
    public new void Add(string value)
    {
      FilePosition position = new FilePosition(); 
      if (_openedFile == null)
      {
        using (FileStream fs = new FileStream(fileName, FileMode.Append, FileAccess.Write))
        {
          using (TextWriter tr = new StreamWriter(fs, System.Text.Encoding.UTF8))
          {
            // zapise prvky do souboru
            Add(value, position, fs, tr);           
          }
        }
      }
      else
      {
        Add(value, position, _openedFile, _textWriter); 
      }
    }

    /// <summary>
    /// Flushing before reading Position counts buffered text: writing "&lt;a/&gt;" at offset 100
    /// records start 100 and finish 104.
    /// </summary>
    private void Add(string value, FilePosition position, FileStream fs, TextWriter tr)
    {
      tr.Flush();
      position.StartIndex = fs.Position;
      tr.Write(value);
      tr.Flush(); 
      position.FinishIndex = fs.Position;
      base.Add(position);                           
    }

    public void DeleteFile()
    {
      if (!ServerMode)
      {
        // Handles are closed first so the delete can proceed; any exception from the delete is
        // swallowed.
        UnlockFile();
        try
        {
          File.Delete(fileName);
        }
        catch (System.Exception ex)
        {
        }
      }

    }

    private void UnlockFile()
    {      
      if (_textWriter != null)
      {
        _textWriter.Close();
        _textWriter.Dispose();
        _textWriter = null;       
      }

      if (_openedFile != null)
      {
        try
        {
          _openedFile.Close();
          _openedFile.Dispose(); 
        }
        catch (System.Exception ex)
        {}
        finally
        {
          _openedFile = null; 
        }
      }
    }

    public string getString(int index)
    {
      string retVal = null;

      if (this[index] == null) 
        return null;

      FilePosition fp = this[index];

      using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
      {
        using (TextReader tr = new StreamReader(fs, System.Text.Encoding.UTF8))
        {
          // Reads the stored bytes between the two offsets and decodes them as UTF-8, trimming
          // surrounding whitespace.
          byte[] buffer = new byte[fp.FinishIndex - fp.StartIndex];
          fs.Position = fp.StartIndex;
          fs.Read(buffer, 0, buffer.Length);
          retVal = System.Text.Encoding.UTF8.GetString(buffer).Trim();
        }
      }
      return retVal;

    }

    /// <summary>
    /// Closes the writer; in client mode it then keeps a read-only handle open until DeleteFile.
    /// </summary>
    internal void LockFile()
    {
      UnlockFile(); 

      if (!ServerMode)
      {
        if (_openedFile == null)
        {
          _openedFile = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        }
      }
    }
    
  }

}
