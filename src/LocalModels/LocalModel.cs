using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace LocalModels
{
    /// <summary>
    /// A table read from Resources/DataModule/&lt;GetFilename()&gt;: a JSON array with one object
    /// per row, each filled into a bean made by createBean. Rows are read on first use and kept.
    /// </summary>
    public abstract class LocalModel<TBean> : BeanBuilder where TBean : LocalBean, new()
    {
        private List<TBean> elements;

        /// <summary>
        /// The table's file name under DataModule/, without extension.
        /// </summary>
        public abstract string GetFilename();

        /// <summary>
        /// A new empty row of this table.
        /// </summary>
        public LocalBean createBean()
        {
            return new TBean();
        }

        /// <summary>
        /// Every row in file order; throws when the table file is missing.
        /// </summary>
        public List<TBean> GetAllElements()
        {
            if (elements == null)
            {
                TextAsset asset = Resources.Load<TextAsset>(GameConfig.DataModulePath + GetFilename());
                if (asset == null)
                {
                    throw new System.IO.FileNotFoundException("Table not found: " + GameConfig.DataModulePath + GetFilename());
                }
                List<TBean> rows = new List<TBean>();
                JsonSerializer serializer = JsonSerializer.CreateDefault();
                foreach (JToken row in JArray.Parse(asset.text))
                {
                    TBean bean = (TBean)createBean();
                    serializer.Populate(row.CreateReader(), bean);
                    rows.Add(bean);
                }
                elements = rows;
            }
            return elements;
        }
    }

    /// <summary>Texts, one column per language.</summary>
    public class Language_ItemModel : LocalModel<Bean.Language_Item> { public override string GetFilename() { return "Language_Item"; } }

    /// <summary>Languages offered and their fonts.</summary>
    public class Language_ConfigModel : LocalModel<Bean.Language_Config> { public override string GetFilename() { return "Language_Config"; } }

    /// <summary>Map stages by distance.</summary>
    public class MapData_ItemModel : LocalModel<Bean.MapData_Item> { public override string GetFilename() { return "MapData_Item"; } }

    /// <summary>Obstacles.</summary>
    public class Obs_ItemModel : LocalModel<Bean.Obs_Item> { public override string GetFilename() { return "Obs_Item"; } }

    /// <summary>Player skills.</summary>
    public class PlayerSkill_ItemModel : LocalModel<Bean.PlayerSkill_Item> { public override string GetFilename() { return "PlayerSkill_Item"; } }

    /// <summary>Player skill levels.</summary>
    public class PlayerSkill_ConfigModel : LocalModel<Bean.PlayerSkill_Config> { public override string GetFilename() { return "PlayerSkill_Config"; } }

    /// <summary>Ball skins.</summary>
    public class Skin_ItemModel : LocalModel<Bean.Skin_Item> { public override string GetFilename() { return "Skin_Item"; } }

    /// <summary>Player levels.</summary>
    public class Player_ItemModel : LocalModel<Bean.Player_Item> { public override string GetFilename() { return "Player_Item"; } }
}
