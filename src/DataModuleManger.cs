/*
 * Holds one data module per name on the singleton instance. RegisterDataModule creates the static
 * LocalModelManager and then registers the modules. Each removal path calls OnUnregister before
 * the module leaves the dictionary. The static GetDataModule reads the same dictionary through
 * getInstance.
 */
using LocalModels;
using System.Collections.Generic;
using UnityEngine;

public class DataModuleManger : SingleBase<DataModuleManger>
{
    /// <summary>
    /// DataModuleManger类要用的变量定义
    /// </summary>
    private Dictionary<string, DataModuleBase> dmDic = new Dictionary<string, DataModuleBase>();

    public static LocalModelManager localModelManager;

    public void RegisterDataModule()
    {
        // Set before any OnRegister below runs.
        localModelManager = new LocalModelManager();
        Register(new MapDataModulle());
        Register(new ObsDataModule());
        Register(new PlayerSkillDataModule());
        Register(new SkinDataModule());
        Register(new PlayerDataModule());
        Register(new LanguageDataModule());
    }



    void Register(DataModuleBase dataModule)
    {
        // A module with the same name replaces the old one, which is unregistered first; a null
        // old entry is just overwritten.
        if (dmDic.ContainsKey(dataModule.GetName()) && dmDic[dataModule.GetName()] != null)
        {
            dmDic[dataModule.GetName()].OnUnregister();
        }
        dmDic[dataModule.GetName()] = dataModule;
        dataModule.OnRegister();
    }

    public void Unregister(DataModuleBase dm)
    {
        if (dmDic.ContainsKey(dm.GetName()))
        {
            if (dmDic[dm.GetName()] != null)
                dmDic[dm.GetName()].OnUnregister();

            dmDic.Remove(dm.GetName());
        }
    }


    public void ClearAll()
    {
        foreach (var item in dmDic)
        {
            if (item.Value != null)
                item.Value.OnUnregister();
        }
        dmDic.Clear();
    }


    public static T GetDataModule<T>() where T : DataModuleBase
    {
        // The lookup uses the full type name of T, so it finds a module only when that module's
        // GetName is not overridden; a missing key or a stored object that is not a T yields null.
        string TypeName = typeof(T).ToString();
        if (DataModuleManger.getInstance.dmDic.ContainsKey(TypeName))
        {
            return DataModuleManger.getInstance.dmDic[TypeName] as T;
        }
        return null;
    }
}
