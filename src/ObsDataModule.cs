/*
 * Loads obstacle rows once into two indexes: one by ID for single lookups, and one grouped by
 * obstacle type, keeping table order within each group, for GetDataArray.
 */
using LocalModels;
using LocalModels.Bean;
using System.Collections.Generic;
using UnityEngine;

public class ObsDataModule : DataModuleBase
{
    Dictionary<int, ObsDataItem> dicData = new Dictionary<int, ObsDataItem>();
    Dictionary<ObsType, List<ObsDataItem>> dicDataByType = new Dictionary<ObsType, List<ObsDataItem>>();


    public ObsDataModule()
    {
        var item = DataModuleManger.localModelManager.GetObs_ItemModelInstance().GetAllElements();
        for (int i = 0; i < item.Count; i++)
        {
            ObsDataItem itemData = new ObsDataItem(item[i]);
            dicData[item[i].ID] = itemData;


            if (!dicDataByType.ContainsKey(itemData.ObsType))
            {
                dicDataByType[itemData.ObsType] = new List<ObsDataItem>();
            }

            dicDataByType[itemData.ObsType].Add(itemData);
        }
    }

    public ObsDataItem GetData(int id)
    {
        if (dicData.ContainsKey(id))
        {
            return dicData[id];
        }

        return null;
    }


    public List<ObsDataItem> GetDataArray(ObsType obsType)
    {
        // Returns the stored list itself, so a caller's changes alter the module's data; a type
        // with no rows was never added as a key, so it must not be passed here.
        return dicDataByType[obsType];
    }
}


public class ObsDataItem:DataItemBase
{
    LocalModels.Bean.Obs_Item dataTemp;
    ObsType obsType;
    double price;

    public LocalModels.Bean.Obs_Item DataTemp { get { return dataTemp; } }
    public ObsType ObsType { get { return obsType; } }
    public double Price { get { return price; } }

    public ObsDataItem(LocalModels.Bean.Obs_Item dataTemp)
    {
        this.dataTemp = dataTemp;

        // Price and type are converted once here, so readers get a double and an ObsType without
        // reparsing the table fields.
        price = GameTool.ToDouble(dataTemp.Price);

        obsType = (ObsType)dataTemp.ObsType;
    }
}
