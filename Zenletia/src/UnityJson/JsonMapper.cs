/*
 * Declares delegates that convert an input value into a target value and that produce new
 * IJsonWrapper instances.
 */
using LitJson;

namespace UnityJson
{
	/// <summary>
	/// 独自コンバータ用デリゲート（中間型）
	/// </summary>
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);

	public delegate IJsonWrapper WrapperFactory ();
}
