/*
 * Reads resources embedded in the assembly that defines AssetService, either as a stream or as a
 * whole byte array. GetImageBytes builds on GetStream: it rewinds the stream and reads until its
 * byte count reaches the stream length. Any exception becomes a log entry and an empty array, so
 * callers get zero bytes rather than an exception.
 */
using System;
using System.IO;
using System.Reflection;
using QualaDor.Plugins.Logger;
using MvvmCross;
using Evrinor.Core.Interfaces;
// ReSharper disable AssignNullToNotNullAttribute, PossibleNullReferenceException

namespace Evrinor.Core.Services
{
    public class AssetService : IAssetService
    {
        private readonly Assembly _assembly;

        public AssetService()
        {
            // The assembly is captured once, so every lookup searches the resources of the
            // assembly that defines this class.
            _assembly = typeof (AssetService).GetTypeInfo().Assembly;
        }

        /// <summary>
        /// Resource names are resolved under the Evrinor.Core.Assets prefix.
        /// </summary>
        public Stream GetStream(string resourceName)
        {
            return _assembly.GetManifestResourceStream($"Evrinor.Core.Assets.{resourceName}");
        }

        public byte[] GetImageBytes(string assetName)
        {
            try
            {
                var stream = GetStream(assetName); 
               
                stream.Position = 0;
                var bytes = new byte[stream.Length];
                int read = 0;

                // Read may return fewer bytes than asked, so the loop keeps filling from offset
                // read with the remaining count. For example, a 10000-byte resource read 4096
                // bytes at a time fills offsets 0, 4096 and 8192.
                while (read < stream.Length)
                {
                    read += stream.Read(bytes, read, Convert.ToInt32(stream.Length) - read);
                }
                
                
                return bytes;
            }
            catch (Exception)
            {
                // A missing resource makes GetManifestResourceStream return null, so the Position
                // access above throws and control ends up here.
                Mvx.Resolve<ILogService>().Info("Failed to load resource " + assetName);
                return new byte[0];
            }
        }
    }
}
