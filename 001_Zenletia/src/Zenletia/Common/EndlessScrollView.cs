using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zenletia.Common
{
    /// <summary>
    /// A scroll view that lists the entries of List: Refresh makes one row for each entry from the
    /// row template (a GridItemBase kept inactive), hands the row its index and entry, and lays the
    /// rows out with the grid.
    /// </summary>
    public class EndlessScrollView : UIScrollView
    {
        public GridItemBase itemTemplate;
        public UIGrid grid;

        private List<GridItemBase> items = new List<GridItemBase>();

        /// <summary>
        /// The entries to list; null lists nothing.
        /// </summary>
        public IList List { get; set; }

        /// <summary>
        /// Replaces the rows with one row for each entry of List and scrolls back to the start.
        /// </summary>
        public void Refresh()
        {
            for (int i = 0; i < items.Count; i++)
            {
                NGUITools.Destroy(items[i].gameObject);
            }
            items.Clear();

            if (List != null)
            {
                for (int i = 0; i < List.Count; i++)
                {
                    GameObject row = NGUITools.AddChild(grid.gameObject, itemTemplate.gameObject);
                    row.SetActive(true);
                    GridItemBase item = row.GetComponent<GridItemBase>();
                    item.init(i);
                    item.SetData(List[i]);
                    item.UpdateData();
                    items.Add(item);
                }
            }

            grid.Reposition();
            ResetPosition();
        }
    }
}
