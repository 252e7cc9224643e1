/*
 * Holds reflected data for one member: the MemberInfo, whether it is a field, and its Type.
 */
using System;
using System.Reflection;

namespace UnityJson
{
	internal struct PropertyMetadata
	{
		public MemberInfo Info;
		public bool IsField;
		public Type Type;
	}
}
