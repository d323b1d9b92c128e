using System;

namespace Quaretix.InShop.DataConnectors.Exceptions
{
	public class DataConnectorException : Exception
	{
		public DataConnectorException() { }
		public DataConnectorException(string message) : base(message) { }
		public DataConnectorException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class DataConnectorConfigurationException : DataConnectorException
	{
		public DataConnectorConfigurationException(string message) : base(message) { }
		public DataConnectorConfigurationException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class DataProviderException : DataConnectorException
	{
		public DataProviderException() { }
		public DataProviderException(string message) : base(message) { }
		public DataProviderException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class DataTransformException : DataConnectorException
	{
		public DataTransformException(string message) : base(message) { }
		public DataTransformException(string message, Exception innerException) : base(message, innerException) { }
	}

	/// <summary>
	/// A value has no mapping between the external system and InShop.
	/// </summary>
	public class UnmappingValueException : DataTransformException
	{
		public UnmappingValueException(string message) : base(message) { }
		public UnmappingValueException(string message, Exception innerException) : base(message, innerException) { }
	}

	public class RelationDatabaseException : DataConnectorException
	{
		public RelationDatabaseException() { }
		public RelationDatabaseException(string message) : base(message) { }
		public RelationDatabaseException(string message, Exception innerException) : base(message, innerException) { }
	}

	/// <summary>
	/// An InShop id is empty or not in the form of InShop ids.
	/// </summary>
	public class EmptyOrBadInshopIDException : DataTransformException
	{
		public EmptyOrBadInshopIDException(string message) : base(message) { }
	}

	/// <summary>
	/// The run was stopped on request (a handler set CancelRequired).
	/// </summary>
	public class ExecutedStornoException : DataConnectorException
	{
		public ExecutedStornoException(string message) : base(message) { }
	}

	/// <summary>
	/// An address of the external system cannot be reached.
	/// </summary>
	public class InaccessibleAddressException : DataProviderException
	{
		public InaccessibleAddressException(string message) : base(message) { }
		public InaccessibleAddressException(string message, Exception innerException) : base(message, innerException) { }
	}
}
