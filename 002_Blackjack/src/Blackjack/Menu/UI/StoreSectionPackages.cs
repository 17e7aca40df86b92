/*
 * Lays out coin packages as one highlighted card above a grid of regular cards. On Start, it
 * forces a canvas update so the grid's real width can be read. It then fits as many columns as
 * allow at least 330 units each and stretches them to fill the width. LoadPackages treats the
 * first package as the highlight and sends the rest to the grid. ClearContent removes both kinds
 * while keeping the title and grid containers.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

using Blackjack.Store;

namespace Blackjack.Menu.UI
{
    public class StoreSectionPackages : MonoBehaviour
    {
        [SerializeField]
        private GameObject title;

        [SerializeField]
        private GridLayoutGroup grid;

        [SerializeField]
        private StoreItemView highlightStoreItemViewPrefab, storeItemViewPrefab;


        /// <summary>
        /// Minimum column width: GetGridNumCells adds columns only while each can be at least this
        /// wide.
        /// </summary>
        private float gridCellMinWidth = 330f;
        /// <summary>
        /// Used as the fixed cell height, whatever the column count.
        /// </summary>
        private float gridCellMinHeight = 580f;


        public void Start()
        {	
            // The cell size is only computed once, here; a later change in screen width does not
            // resize the cells.
            SetGridConfig();
        }

        public void LoadPackages(List<StorePackage> packages, Action<StoreItem> purchaseAction, Action<StoreItem> restoreAction)
        {
            for (int i = 0; i < packages.Count; i++)
            {
                // Only index 0 becomes the highlight card; an empty list loads nothing.
                if (i == 0)
                {
                    LoadHighlightStoreItem(packages[i], purchaseAction, restoreAction);
                }
                else
                {
                    LoadStoreItem(packages[i], purchaseAction, restoreAction);
                }
            }
        }

        public void ClearContent()
        {
            foreach (Transform item in transform)
            {
                // Highlight cards are direct children placed beside the grid, so they are removed
                // here; the title and grid objects themselves are kept.
                if (item != title.transform && item != grid.transform)
                {
                    Destroy(item.gameObject);
                }
            }

            foreach (Transform item in grid.transform)
            {
                Destroy(item.gameObject);
            }
        }


        private void LoadHighlightStoreItem(StorePackage package, Action<StoreItem> purchaseAction, Action<StoreItem> restoreAction)
        {
            StoreItemView storeItemView = Instantiate<StoreItemView>(highlightStoreItemViewPrefab);
            storeItemView.transform.SetParent(transform);
            // Taking the grid's current sibling index puts the highlight card directly before the
            // grid in the layout.
            storeItemView.transform.SetSiblingIndex(grid.transform.GetSiblingIndex());
            storeItemView.transform.localScale = Vector3.one;

            storeItemView.SetData(package, purchaseAction, restoreAction);
        }

        private void LoadStoreItem(StorePackage package, Action<StoreItem> purchaseAction, Action<StoreItem> restoreAction)
        {
            StoreItemView storeItemView = Instantiate<StoreItemView>(storeItemViewPrefab);
            storeItemView.transform.SetParent(grid.transform);
            storeItemView.transform.localScale = Vector3.one;

            storeItemView.SetData(package, purchaseAction, restoreAction);
        }


        private void SetGridConfig()
        {
            // Update canvas to get valid size of the grid container
            Canvas.ForceUpdateCanvases();

            grid.cellSize = GetGridCellSize();
        }

        /// <summary>
        /// Example: width 1000 and spacing 20 give 2 columns, and each cell is (1000 - 1 × 20) / 2
        /// = 490 wide and 580 high.
        /// </summary>
        private Vector2 GetGridCellSize()
        {
            RectTransform gridRectTransform = grid.transform as RectTransform;

            float gridContainerWidth = gridRectTransform.rect.width;
            float gridSpacing = grid.spacing.x;

            int gridNumCells = GetGridNumCells(gridContainerWidth, gridSpacing);

            float cellWidth = (gridContainerWidth - ((gridNumCells - 1) * gridSpacing)) / gridNumCells;

            return new Vector2(cellWidth, gridCellMinHeight);
        }

        private int GetGridNumCells(float width, float spacing)
        {
            // Starts at one, so a container narrower than 330 still gets a single column as wide
            // as the container.
            int numCells = 1;

            // This checks whether one more column, with its extra gap, still fits. For width 1000
            // and spacing 20, 2×330+20=680 fits, while 3×330+2×20=1030 does not.
            while ((numCells+1) * gridCellMinWidth + (numCells * spacing) <= width)
            {
                numCells++;
            }

            return numCells;
        }
    }
}
