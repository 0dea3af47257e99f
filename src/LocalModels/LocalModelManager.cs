/*
 * Caches one model per table. Each getter returns its stored model, or creates and stores it on
 * the first call through the ?? assignment, so repeated calls share one instance. That instance
 * reads its rows on the first GetAllElements and keeps them, so each table file is parsed at most
 * once per manager. A second LocalModelManager holds its own models and would read the files
 * again.
 */
namespace LocalModels
{
    /// <summary>
    /// Hands out one model per table, each created on first request and kept for this manager's
    /// life.
    /// </summary>
    public class LocalModelManager
    {
        /// <summary>
        /// Each field stays null until its getter first runs and only that getter assigns it.
        /// Because the fields are private, callers can only reach a model through the getters,
        /// which keeps one model per table.
        /// </summary>
        private Language_ItemModel language_Item;
        private Language_ConfigModel language_Config;
        private MapData_ItemModel mapData_Item;
        private Obs_ItemModel obs_Item;
        /// <summary>
        /// The item model and the config model for skills are separate tables with separate caches.
        /// Loading one does not load the other.
        /// </summary>
        private PlayerSkill_ItemModel playerSkill_Item;
        private PlayerSkill_ConfigModel playerSkill_Config;
        private Skin_ItemModel skin_Item;
        private Player_ItemModel player_Item;

        /// <summary>Table Language_Item.</summary>
        public Language_ItemModel GetLanguage_ItemModelInstance() { return language_Item ?? (language_Item = new Language_ItemModel()); }

        /// <summary>Table Language_Config.</summary>
        public Language_ConfigModel GetLanguage_ConfigModelInstance() { return language_Config ?? (language_Config = new Language_ConfigModel()); }

        /// <summary>Table MapData_Item.</summary>
        public MapData_ItemModel GetMapData_ItemModelInstance() { return mapData_Item ?? (mapData_Item = new MapData_ItemModel()); }

        /// <summary>Table Obs_Item.</summary>
        public Obs_ItemModel GetObs_ItemModelInstance() { return obs_Item ?? (obs_Item = new Obs_ItemModel()); }

        /// <summary>Table PlayerSkill_Item.</summary>
        public PlayerSkill_ItemModel GetPlayerSkill_ItemModelInstance() { return playerSkill_Item ?? (playerSkill_Item = new PlayerSkill_ItemModel()); }

        /// <summary>Table PlayerSkill_Config.</summary>
        public PlayerSkill_ConfigModel GetPlayerSkill_ConfigModelInstance() { return playerSkill_Config ?? (playerSkill_Config = new PlayerSkill_ConfigModel()); }

        /// <summary>Table Skin_Item.</summary>
        public Skin_ItemModel GetSkin_ItemModelInstance() { return skin_Item ?? (skin_Item = new Skin_ItemModel()); }

        /// <summary>Table Player_Item.</summary>
        public Player_ItemModel GetPlayer_ItemModelInstance() { return player_Item ?? (player_Item = new Player_ItemModel()); }
    }
}
