/*
 * Contracts for deleting files that belong to business objects. A base remover works on a whole
 * owner, with or without a reason text. Specialised removers handle friendly URL references and
 * level or product pictures, and a lookup returns the remover for a given type. The base methods
 * report a bool, while the picture methods return nothing.
 */
using System;


namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
	/// <summary>
	/// Interface pro zajistovace mazace souborku ke tridam.
	/// </summary>
	public interface IFileRemover
	{
		bool RemoveFiles(BaseBusinessObject owner);
		bool RemoveFiles(BaseBusinessObject owner, string Reason);
	}

	/// <summary>
	/// Interface pro mazani souboru friendly url reference.
	/// </summary>
	public interface IURLReferenceFileRemover : IFileRemover
	{
		bool RemoveFile(URLReference reference, string fileName);
	}

	public interface ILevelPictureRemover: IFileRemover
	{
		void RemovePicture(Level level, string fileName, BusinessCore.EnumProductPicture type);
		void RemovePicture(Level level, string fileName, BusinessCore.EnumProductPicture type, string reason);
	}

	public interface IProductPictureRemover: IFileRemover
	{
		void RemovePicture(Product product, string fileName, BusinessCore.EnumProductPicture type);
	}

	public interface IGetFileRemover
	{
		IFileRemover GetFileRemover(Type type);
	}


}
