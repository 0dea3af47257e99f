/*
 * Wraps language table rows for the data layer: LanguageDataItem holds a Language_Item, and
 * LanguageDataConfig holds a Language_Config plus the LanguageType taken from it.
 */
using LocalModels.Bean;
using UnityEngine;

public class LanguageDataItem : DataItemBase
{
    private Language_Item dataTemp;
    public Language_Item DataTemp
    {
        get
        {
            return dataTemp;
        }
    }

    public LanguageDataItem(Language_Item temp)
    {
        dataTemp = temp;
    }
}
public class LanguageDataConfig : DataItemBase
{
    private Language_Config dataTemp;
    private LanguageType languageType;
    public Language_Config DataTemp
    {
        get
        {
            return dataTemp;
        }
    }

    public LanguageDataConfig(Language_Config temp)
    {
        dataTemp = temp;
        // The cast has no range check, so an EnumIndex with no matching member still becomes a
        // LanguageType value.
        languageType = (LanguageType)dataTemp.EnumIndex;
    }

    public LanguageType LanguageType
    {
        get
        {
            return languageType;
        }
    }
}
