/*
 * Pairs a world number with the LineUser recorded as its sender.
 */
using UnityEngine;

namespace Zenletia.Model
{
    public class GateKey
    {
        public int worldNum { get; set; }

        public LineUser sender { get; set; }
    }
}
