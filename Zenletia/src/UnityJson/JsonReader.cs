namespace UnityJson
{
	/// <summary>
	/// 独自コンバータ用デリゲート
	/// </summary>
	internal delegate object ImporterFunc( object input );

	/// <summary>
	/// データ取得フローの状態
	/// </summary>
	enum Condition
	{
		/// <summary>
		/// Values are implicit, so InArray is zero and is the default Condition.
		/// </summary>
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
