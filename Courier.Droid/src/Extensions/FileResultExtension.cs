/*
 * Reads a picked file into memory and emits its bytes once, as an observable.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using Xamarin.Essentials;

namespace Courier.Droid.Extensions
{
    public static class FileResultExtension
    {
        public static IObservable<byte[]> ToBytes(this FileResult fileResult)
        {
            // Each subscription opens the file anew. Both streams are disposed when the sequence
            // ends, and unsubscribing cancels the copy through the token.
            return Observable.Using(() => new MemoryStream(), memoryStream =>
                Observable.Using(token => fileResult.OpenReadAsync(), async (stream, token) =>
                {
                    await stream.CopyToAsync(memoryStream, token);
                    return Observable.Return(memoryStream.ToArray());
                }));
        }
    }
}
