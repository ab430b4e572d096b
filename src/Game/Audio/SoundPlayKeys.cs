/*
 * Names the sound keys the game plays, as strings that are looked up in KitchenAudioPack. The
 * constants name kitchens. Each property carries a SoundEvent attribute with a group and a
 * tooltip, and it returns the key string, which must match a key in the audio pack.
 */
namespace Game.Audio
{
    public static class SoundPlayKeys
    {
        /// <summary>
        /// Plain constants with no SoundEvent attribute, unlike the properties below.
        /// </summary>
        public const string PANCAKE_KITCHEN = "PANCAKE";
        public const string BURGER_KITCHEN = "BURGER";
        public const string CHINA_KITCHEN = "CHINA";

        [SoundEvent("UIEffects", "play when user click any btn")]
        public static string BTN_CLICK => "BTN_CLICK";

        [SoundEvent("UIEffects", "play when user open window or dialog")]
        public static string WINDOW_OPEN => "WINDOW_OPEN";

        [SoundEvent("UIEffects","Play at the start screen")]
        public static string DEFAULT_THEME => "DEFAULT_THEME";

        /// <summary>
        /// The returned string differs from the property name, so the audio pack entry must be
        /// keyed LEVEL_COMPLETE_WIN, not LEVEL_COMPLETE.
        /// </summary>
        [SoundEvent("Sound On Level", "play when user win level")]
        public static string LEVEL_COMPLETE => "LEVEL_COMPLETE_WIN";

        [SoundEvent("Sound On Level", "play when user lost level")]
        public static string LEVEL_FAILED => "LEVEL_COMPLETE_LOSE";

        [SoundEvent("Sound On Level", "play when visitor open buble with order")]
        public static string BUBLE_SOUND => "BUBLE_SOUND";

        [SoundEvent("Sound On Level", "play when visitors pay tips")]
        public static string GIVE_TIPS => "GIVE_TIPS";

        /// <summary>
        /// Returns PRODUCT_TAKEN_BY_VISITOR rather than GIVE_DISH, so that is the key the audio
        /// pack needs.
        /// </summary>
        [SoundEvent("Sound On Level", "")]
        public static string GIVE_DISH => "PRODUCT_TAKEN_BY_VISITOR";



        /// <summary>
        /// GIVE_MONEY and GIVE_STARTS also return keys that differ from their names;
        /// UserResoursesSoundEffects plays GIVE_MONEY for both coin gains and gem gains.
        /// </summary>
        [SoundEvent("User Resourses", "play when user got gold")]
        public static string GIVE_MONEY => "USER_COINS_AMOUNT_CHANGED";

        [SoundEvent("User Resourses", "play when user got stars")]
        public static string GIVE_STARTS => "USER_STARS_AMOUNT_CHANGED";



        /// <summary>
        /// Played by ComboSoundsHelper for combo levels 3, 4 and 5 in turn.
        /// </summary>
        [SoundEvent("Combo", "play when user got 3 level of combo")]
        public static string COMBO_FIRST => "COMBO_FIRST";

        [SoundEvent("Combo", "play when user got 4 level of combo")]
        public static string COMBO_SECOND => "COMBO_SECOND";

        [SoundEvent("Combo", "play when user got 5 level of combo")]
        public static string COMBO_THIRD => "COMBO_THIRD";

        [SoundEvent("All kitchens", "play when user throw something")]
        public static string TROW_SOMETHING => "TROW_SOMETHING";

        [SoundEvent("All kitchens", "play when user throw something")]
        public static string SPOILED_PRODUCTS => "SPOILED_PRODUCTS";

        [SoundEvent("All kitchens", "play when jucie finish pouring")]
        public static string POURING_FINISH => "POURING_FINISH";

        [SoundEvent("All kitchens", "play when user add somethig to tray")]
        public static string PUT_FOOD_TO_DISH => "PUT_FOOD_TO_DISH";

        [SoundEvent("All kitchens", "play when pancake finish cook")]
        public static string COOKING_DONE => "COOKING_DONE";

        /// <summary>
        /// Played by LevelSoundsEffect after the upgrade animation's start delay.
        /// </summary>
        [SoundEvent("All kitchens", "play when animate upgrade of the utensil")]
        public static string ANIMATE_UPGRADE => "ANIMATE_UPGRADE";


        [SoundEvent("PANCAKE", "Music on pancake kitchen")]
        public static string PANCAKE_MUSIC => "PANCAKE_MUSIC";

        [SoundEvent("PANCAKE","play when user start cook pancake") ]
        public static string PANCAKE_START => "PANCAKE_START";

        [SoundEvent("BURGER", "play when user start cook meat")]
        public static string MEAT_START => "MEAT_START";

        [SoundEvent("BURGER", "play when user put bread to tray")]
        public static string ADD_BREAD_TRAY => "ADD_BREAD_TRAY";

        [SoundEvent("Tutorial", "play when show hand")]
        public static string TAPTAP =>"TAPTAP";
    }
}
