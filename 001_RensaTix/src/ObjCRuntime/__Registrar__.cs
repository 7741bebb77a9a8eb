/*
 * Maps the app's one registered managed type, AppDelegate, to and from type id 0 through the
 * IManagedRegistrar interface, and hands unmanaged function lookups to
 * LookupUnmanagedFunctionImpl. Wrapper type registration adds nothing, and both construct methods
 * return null.
 */
using System;
using System.Collections.Generic;
using Foundation;
using ObjCRuntime;

namespace ObjCRuntime {
    public sealed partial class __Registrar__ : IManagedRegistrar {
        public __Registrar__ ()
        {
        }

        nint IManagedRegistrar.LookupUnmanagedFunction (string symbol, int id)
        {
            return LookupUnmanagedFunctionImpl (symbol, id);
        }

        global::System.RuntimeTypeHandle IManagedRegistrar.LookupType (uint id)
        {
            // The id is not checked, so every id resolves to AppDelegate.
            return typeof (global::RensaTix.AppDelegate).TypeHandle;
        }

        uint IManagedRegistrar.LookupTypeId (global::System.RuntimeTypeHandle handle)
        {
            if (handle.Equals (typeof (global::RensaTix.AppDelegate).TypeHandle))
                return 0;
            // Casting -1 unchecked yields uint.MaxValue (4294967295), the value returned for any
            // handle other than AppDelegate's.
            return unchecked((uint) -1);
        }

        void IManagedRegistrar.RegisterWrapperTypes (Dictionary<RuntimeTypeHandle, RuntimeTypeHandle> type)
        {
        }

        INativeObject? IManagedRegistrar.ConstructNSObject (RuntimeTypeHandle typeHandle, NativeHandle nativeHandle)
        {
            return null;
        }

        INativeObject? IManagedRegistrar.ConstructINativeObject (RuntimeTypeHandle typeHandle, NativeHandle nativeHandle, bool owns)
        {
            return null;
        }
    }
}
