/*
 * Language binder that looks up texts through the registered IMvxTerminologyProvider instead of
 * the plain text provider. Each binder resolves that provider once and caches it. The Type
 * constructor takes the namespace and name from the given type.
 */
using Evrinor.Core.Interfaces;
using MvvmCross;
using MvvmCross.Localization;
using MvvmCross.Exceptions;
using System;

namespace Evrinor.Core
{
    public class MvxTerminologyBinder : MvxLanguageBinder
    {
        private IMvxTerminologyProvider _cachedTerminologyProvider;

        public MvxTerminologyBinder(Type owningObject) : base(owningObject.Namespace, owningObject.Name)
        { }
        public MvxTerminologyBinder(string namespaceName = null, string typeName = null) : base(namespaceName, typeName)
        { }

        protected override IMvxTextProvider TextProvider
        {
            get
            {
                if (_cachedTerminologyProvider != null)
                    return _cachedTerminologyProvider;

                // After the unlocked check misses, resolution happens under this binder's lock. If
                // no provider is registered, every access throws until one is.
                lock (this)
                {
                    Mvx.TryResolve(out _cachedTerminologyProvider);
                    if (_cachedTerminologyProvider == null)
                        throw new MvxException("Missing text provider - please initialize IoC with a suitable IMvxTextProvider");

                    return _cachedTerminologyProvider;
                }
            }
        }
    }
}
