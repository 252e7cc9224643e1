namespace Zenletia.Model
{
    /// <summary>
    /// Kind of goods, sent by the server as a number. The names are the ItemJson keys
    /// (ZenleTiaUtils.GetItemAssetInfo) and the numbers form the "Text.Item.{n}.Name" terms.
    /// </summary>
    public enum GoodsType
    {
        UNDEFINED = -1,
        // An omitted goods type reads as "no reward": the code tests `!= NONE` on server fields.
        NONE = 0,
        COIN = 1,
        DIAMOND = 2,
        HEART = 3,
        SPADE = 4,
        PET = 6,
        // ResultClearLayer lists 6, 7, 8, 9, 21, 39 and 64 as the coupon types.
        TIME_EXTENDER_10_COUPON = 7,
        TIME_EXTENDER_20_COUPON = 8,
        NORMAL_PET_SPIN_COUPON = 9,
        HAMMER_ITEM = 10,
        HINT_ITEM = 11,
        SHUFFLE_ITEM = 12,
        BLIND_ITEM = 13,
        EASY_ITEM = 14,
        PLUS3SEC_ITEM = 15,
        AUTOHINT_ITEM = 16,
        PREMIUM_PET_SPIN_COUPON = 21,
        WORLD_OPEN_COUPON = 39,
    }
}
