/*
 * Assigns each public field of a type in this assembly's manifest module a delegate of that same
 * type, built from a method found through the field's own metadata token.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DelegateBinding
{
    internal class MethodDelegateBinder
    {
		internal delegate void ObjectAction(Object o);

		internal static Module CurrentModule;

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void BindDelegateFields(int typemdt)
		{
			// The TypeDef table prefix is added to the row number, so a typemdt of 5 gives token
			// 0x02000005.
			Type delegateType = CurrentModule.ResolveType(0x2000000 + typemdt);
            foreach(FieldInfo field in delegateType.GetFields())
			{
                MethodInfo method = (MethodInfo)CurrentModule.ResolveMethod(field.MetadataToken + 0x6000000);
                // The null target sets each field as a static field, and the resolved method must
                // match the delegate type's signature.
                field.SetValue(null, (MulticastDelegate)Delegate.CreateDelegate(delegateType, method));
			}
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static MethodDelegateBinder()
		{
			CurrentModule =  typeof(MethodDelegateBinder).Assembly.ManifestModule;
		}
	}
}
