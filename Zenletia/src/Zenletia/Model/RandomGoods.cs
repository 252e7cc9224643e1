using System.Collections.Generic;

namespace Zenletia.Model
{
    /// <summary>
    /// The goods a reward box may contain.
    /// </summary>
    public class RandomGoods
    {
        public List<Goods> goodsList { get; set; }
    }
}
