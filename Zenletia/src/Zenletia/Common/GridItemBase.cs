using UnityEngine;

namespace Zenletia.Common
{
    /// <summary>
    /// One row of a list: init gives it its place in the list, SetData its data, and UpdateData
    /// shows that data (each row kind overrides the three).
    /// </summary>
    public abstract class GridItemBase : MonoBehaviour
    {
        protected int index;
        protected object data;

        public virtual void init(int index)
        {
            this.index = index;
        }

        public virtual void SetData(object m)
        {
            data = m;
        }

        public virtual void UpdateData()
        {
        }
    }
}
