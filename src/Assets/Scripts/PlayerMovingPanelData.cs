/*
 * Serializable snapshot of moving-panel layouts. Each panel, keyed by persistenceID, holds grids,
 * and each grid lists its items' persistenceIDs and positions.
 */
using System;

[Serializable]
public class PlayerMovingPanelData
{
    [Serializable]
    public class GridData
    {
        [Serializable]
        public class ItemProperties
        {
            public int persistenceID;
            public Int2 position;

            public ItemProperties(int persistenceID, Int2 position)
            {
                this.persistenceID = persistenceID;
                this.position = position;
            }
        }

        public int persistenceID;
        public ItemProperties[] items;
    }

    public int persistenceID;
    public GridData[] grids;
}
