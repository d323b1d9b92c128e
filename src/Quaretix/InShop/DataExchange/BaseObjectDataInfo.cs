using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.DataExchange 
{
  /// <summary>
  /// This is the container for temporary storage of ISObject, while importing data.
  /// The container ISObjectBase is used for binding a database to be able to update the
  /// property carried from external data - container from source.
  /// </summary>
  public class BaseObjectDataInfo : BaseObjectInfo
  {
    private ISObjectBase _ISObjectBase;

    /// <summary>
    /// Returns container for ISObject from database table and represents ISObjectBase
    /// </summary>
    public ISObjectBase ISObjectBase
    {
      get { return _ISObjectBase; }
      private set { _ISObjectBase = value; }
    }

    /// <summary>
    /// This constructor creates data container for import of ISObject
    /// </summary>
    /// <param name="source">Source of Id and XmlNode to be imported</param>
    /// <param name="isObjectBase">Destination, where the values will be bound</param>
    public BaseObjectDataInfo(BaseObjectInfo source, ISObjectBase isObjectBase)
    {
      _ISObjectBase = isObjectBase;
      // Reading source.Node on a BaseXmlObjectInfo triggers the merge of all its record indexes.
      this.Node = source.Node;
      this.ExternalID = source.ExternalID;
    }

  }
}
