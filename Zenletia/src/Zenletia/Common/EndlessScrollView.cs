using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zenletia.Common
{
    /// <summary>
    /// A scroll view that lists the entries of List: Refresh makes one row for each entry from the
    /// row template (kept inactive), hands a row that is a GridItemBase its index and entry, and
    /// lays the rows out with the grid.
    /// </summary>
    public class EndlessScrollView : UIScrollView
    {
        public GameObject itemTemplate;
        public UIGrid grid;

        private List<GameObject> items = new List<GameObject>();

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
                NGUITools.Destroy(items[i]);
            }
            items.Clear();

            if (List != null)
            {
                for (int i = 0; i < List.Count; i++)
                {
                    GameObject row = NGUITools.AddChild(grid.gameObject, itemTemplate);
                    row.SetActive(true);
                    GridItemBase item = row.GetComponent<GridItemBase>();
                    if (item != null)
                    {
                        item.init(i);
                        item.SetData(List[i]);
                        item.UpdateData();
                    }
                    items.Add(row);
                }
            }

            grid.Reposition();
            ResetPosition();
        }
    }
}
