/*
 * Turns the map table into MapDataItem rows kept in table order, from which GetDataArray picks a
 * stage by distance and returns the rows up to it. Each MapDataItem parses its obstacle weights
 * and gold range from delimited strings at construction. GetObsInfo then makes weighted random
 * draws to count how many obstacles of each type to place.
 */
using LocalModels;
using LocalModels.Bean;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapDataModulle : DataModuleBase
{
    private List<MapDataItem> listData = new List<MapDataItem>();

    public MapDataModulle()
    {
        var item = DataModuleManger.localModelManager.GetMapData_ItemModelInstance().GetAllElements();
        for (int i = 0; i < item.Count; i++)
        {
            MapDataItem itemData = new MapDataItem(item[i]);
            listData.Add(itemData);
        }
    }

    /// <summary>
    /// The first stage in table order whose MaxDistance reaches the distance, or the last stage past
    /// them all; its ID is then used as a count of leading rows, e.g. ID 3 returns rows 0 to 2.
    /// </summary>
    public List<MapDataItem> GetDataArray(float distance)
    {
        List<MapDataItem> itemList = new List<MapDataItem>();
        MapDataItem dataItem = null;
        for (int i = 0; i < listData.Count; i++)
        {
            if (distance <= listData[i].DataTemp.MaxDistance || i == listData.Count - 1)
            {
                dataItem = listData[i];
                break;
            }
        }

        // Rows are taken by position, not by ID, so ID must not exceed the row count. Example:
        // MaxDistance 100, 300, 600 with IDs 1, 2, 3 and distance 250 picks the second row and
        // returns rows 0 and 1.
        for (int i = 0; i < dataItem.DataTemp.ID; i++)
        {
            itemList.Add(listData[i]);
        }

        return itemList;
    }
}

public class MapDataItem:DataItemBase
{
    LocalModels.Bean.MapData_Item dataTemp;

    public LocalModels.Bean.MapData_Item DataTemp { get { return dataTemp; } }

    int[] goldenTotalRange; // 金币数量范围
    public int[] GoldenTotalRange { get { return goldenTotalRange; } }

    Dictionary<int, int> dicObsWeight = new Dictionary<int, int>();

    int weightSum;

    public MapDataItem(LocalModels.Bean.MapData_Item dataTemp)
    {
        this.dataTemp = dataTemp;

        // ObsRandom has the form id,weight;id,weight; empty segments, such as one after a trailing
        // semicolon, are skipped, and weightSum totals the weights.
        string[] obs = dataTemp.ObsRandom.Split(';');
        foreach (string str in obs)
        {
            if (!string.IsNullOrEmpty(str))
            {
                string[] weightArr = str.Split(',');
                int obsId = int.Parse(weightArr[0]);
                int weight = int.Parse(weightArr[1]);
                dicObsWeight[obsId] = weight;
                weightSum += weight;
            }
        }

        // 金币数量处理
        string[] golden = dataTemp.GoldenTotal.Split(',');
        // GoldenTotal is read as min,max into a two-element array.
        goldenTotalRange = new int[2];
        goldenTotalRange[0] = int.Parse(golden[0]);
        goldenTotalRange[1] = int.Parse(golden[1]);

        // The result is discarded here; callers get fresh counts by calling GetObsInfo again.
        GetObsInfo();
    }

    public Dictionary<ObsType,int> GetObsInfo()
    {
        Dictionary<ObsType, int> dicInfo = new Dictionary<ObsType, int>();
        for (int i = 0; i < dataTemp.Density; i++)
        {
            // Random.Range with int bounds excludes the upper bound, so cur runs from 0 to
            // weightSum-1. With weights {1:2, 2:3}, cur 0 or 1 picks type 1 and cur 2 to 4 picks
            // type 2; the loop runs Density times and counts picks per type.
            int cur = UnityEngine.Random.Range(0, weightSum);
            float total = 0;

            // 判断是哪个障碍物
            foreach (var item in dicObsWeight)
            {
                total += item.Value;
                if (cur < total)
                {
                    ObsType type = (ObsType)item.Key;
                    if (!dicInfo.ContainsKey(type))
                    {
                        dicInfo[type] = 0;
                    }
                    dicInfo[type] += 1;
                    break;
                }
            }
        }
        return dicInfo;
    }
}
