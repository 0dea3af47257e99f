namespace LocalModels.Bean
{
    /// <summary>
    /// One text: id plus one field per language, named after its LanguageType member.
    /// </summary>
    public class Language_Item : LocalBean
    {
        /// <summary>Text id.</summary>
        public int id;
        /// <summary>English text.</summary>
        public string English;
        /// <summary>Chinese text.</summary>
        public string Chinese;

        /// <summary>
        /// The text of the field named after the language, or null when the table has no such
        /// column.
        /// </summary>
        public string GetText(LanguageType language)
        {
            System.Reflection.FieldInfo field = GetType().GetField(language.ToString());
            return field == null ? null : (string)field.GetValue(this);
        }
    }

    /// <summary>A language offered: EnumIndex is its LanguageType value, Font "Normal" or a font name.</summary>
    public class Language_Config : LocalBean
    {
        /// <summary>Row id.</summary>
        public int ID;
        /// <summary>LanguageType value.</summary>
        public int EnumIndex;
        /// <summary>"Normal" or a font file under Resources/Font.</summary>
        public string Font;
    }

    /// <summary>A map stage: obstacles of a distance band.</summary>
    public class MapData_Item : LocalBean
    {
        /// <summary>1..n in table order.</summary>
        public int ID;
        /// <summary>Band start.</summary>
        public float MinDistance;
        /// <summary>Band end.</summary>
        public float MaxDistance;
        /// <summary>"obsType,weight;...".</summary>
        public string ObsRandom;
        /// <summary>"min,max" golden obstacles.</summary>
        public string GoldenTotal;
        /// <summary>Obstacles in the band.</summary>
        public float Density;
    }

    /// <summary>An obstacle kind.</summary>
    public class Obs_Item : LocalBean
    {
        /// <summary>Row id.</summary>
        public int ID;
        /// <summary>Gold paid per hit.</summary>
        public string Price;
        /// <summary>ObsType value.</summary>
        public int ObsType;
        /// <summary>Material under Prefab/Game/Obs/Materials.</summary>
        public string Material;
        /// <summary>Material when golden.</summary>
        public string GoldenMaterial;
        /// <summary>Price multiplier when golden.</summary>
        public float GoldenValue;
        /// <summary>Experience per hit.</summary>
        public int AddExp;
        /// <summary>Prefab under Prefab/Game/Obs.</summary>
        public string PrefabName;
    }

    /// <summary>A player skill.</summary>
    public class PlayerSkill_Item : LocalBean
    {
        /// <summary>Row id, matched by PlayerSkill_Config.SkillID.</summary>
        public int ID;
        /// <summary>PlayerSkillType value.</summary>
        public int SkillType;
        /// <summary>Language_Item id of the name.</summary>
        public int SkillName;
    }

    /// <summary>One level of a skill.</summary>
    public class PlayerSkill_Config : LocalBean
    {
        /// <summary>PlayerSkill_Item id.</summary>
        public int SkillID;
        /// <summary>Level.</summary>
        public int Level;
        /// <summary>Gold to go from this level to the next.</summary>
        public string LevelUpCost;
        /// <summary>Skill value at this level.</summary>
        public string SkillValue;
    }

    /// <summary>A ball skin.</summary>
    public class Skin_Item : LocalBean
    {
        /// <summary>Row id; 1 is owned and equipped at first.</summary>
        public int ID;
        /// <summary>"type,value;..." or "-1".</summary>
        public string SkillBuff;
        /// <summary>Prefab under Prefab/Game/BallRender.</summary>
        public string Prefab;
    }

    /// <summary>A player level.</summary>
    public class Player_Item : LocalBean
    {
        /// <summary>Level.</summary>
        public int Level;
        /// <summary>Experience to reach the next level.</summary>
        public int Exp;
        /// <summary>Gold given on reaching this level.</summary>
        public string RewardGold;
    }
}
