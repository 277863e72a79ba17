/*
 * Declares access to named resources as a Stream and to an asset's image as bytes.
 */
using Evrinor.Core.Models;
using System.IO;

namespace Evrinor.Core.Interfaces
{
	public interface IAssetService
	{
		Stream GetStream(string resourceName);
		byte[] GetImageBytes(string assetName);
	}
}
