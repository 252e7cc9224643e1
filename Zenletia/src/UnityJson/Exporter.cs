/*
 * Declares delegates that write an object to a LitJson JsonWriter, one generic and one untyped.
 */
using LitJson;

namespace UnityJson
{
	/// <summary>
	/// 独自コンバータ用デリゲート
	/// </summary>
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

	delegate void ExporterFunc( object obj, JsonWriter writer );
}
