/*
 * Sorts a prop into one of the window's Part groups and one of the picker's Spots by walking up
 * its transform parents to known bone names, and turns object names into display labels. Classify
 * and SpotOf walk the same way but read the walk differently. Classify sends anything under the
 * skeleton to Hands unless the head bone comes first, while SpotOf stops at the nearest hand or
 * head bone. Label looks a name up in a fixed table and otherwise builds one from the name itself;
 * ShortLabel trims the hand words that either route produces. The two arrays fix the order of the
 * window's group rows and picker sections.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FocusAnywhere
{
    // The groups the window lists, and where a prop sits on the player.
    internal static class Parts
    {
        /// <summary>
        /// Order of the window's group rows; its length also sizes that section.
        /// </summary>
        public static readonly Part[] All = { Part.Desk, Part.Placed, Part.Hands, Part.Headphones, Part.Floaties, Part.Effects };

        // Order used by the picker.
        public static readonly Spot[] Spots = { Spot.LeftHand, Spot.RightHand, Spot.Head, Spot.SetDown, Spot.Other };


        /// <summary>
        /// Transform names the parent walks compare against, matched exactly.
        /// </summary>
        const string RightHandBone = "mixamorig:RightHand";
        const string LeftHandBone = "mixamorig:LeftHand";
        const string HeadBone = "mixamorig:Head";
        const string Skeleton = "AvatarArmature";


        // Objects that can't be added to an activity by hand.
        static readonly HashSet<string> NotAddable = new HashSet<string> { "MD_Easle" };


        // Whether an object can be added by hand to another activity.
        public static bool CanAdd(string objectName) => !NotAddable.Contains(objectName);


        // Which hand, the head, or elsewhere on the player an object sits, found by walking up its parents.
        public static Spot SpotOf(GameObject obj, Transform player)
        {
            // Particle effects are always Other, whatever they hang under.
            if (obj.GetComponent<ParticleSystem>() != null) return Spot.Other;
            // Starts at the parent, so the object's own name never matches, and stops before the
            // player or at the root. The nearest match wins: an object under the left-hand bone
            // gives LeftHand though the armature lies further up, while one under the armature but
            // no hand or head bone gives Other.
            for (Transform transform = obj.transform.parent; transform != null && transform != player; transform = transform.parent)
                switch (transform.name)
                {
                    case LeftHandBone: return Spot.LeftHand;
                    case RightHandBone: return Spot.RightHand;
                    case HeadBone: return Spot.Head;
                    case Skeleton: return Spot.Other;
                }
            // Reaching the player or the root without a match means the object isn't held or worn.
            return Spot.SetDown;
        }


        /// <summary>
        /// Heading for a picker section; any Spot not listed falls to "OTHER".
        /// </summary>
        public static string SpotName(Spot spot)
        {
            switch (spot)
            {
                case Spot.LeftHand: return "LEFT HAND";
                case Spot.RightHand: return "RIGHT HAND";
                case Spot.Head: return "HEAD";
                case Spot.SetDown: return "SET DOWN";
                default: return "OTHER";
            }
        }


        // A label with its hand's word taken off ("Left Book" becomes "Book"), used where the
        // section already says which hand it is.
        public static string ShortLabel(string label)
        {
            // "Left dumbbell" becomes "Dumbbell", with the rest re-capitalised. The length check
            // leaves a bare "Left " alone rather than indexing an empty rest.
            string[] starts = { "Left ", "Right " };
            foreach (string word in starts)
                if (label.StartsWith(word) && label.Length > word.Length)
                {
                    string rest = label.Substring(word.Length);
                    return char.ToUpperInvariant(rest[0]) + rest.Substring(1);
                }

            // Suffixes as Label's fallback writes them: "Handle (left)" becomes "Handle". At most
            // one rule trims a label, and prefixes are tried first.
            string[] ends = { " (left)", " (right)" };
            foreach (string word in ends)
                if (label.EndsWith(word)) return label.Substring(0, label.Length - word.Length);

            return label;
        }


        /// <summary>
        /// Returns only Effects, Headphones, Hands or Placed, never Desk or Floaties. The head bone
        /// is checked on each ancestor before the skeleton, so props under the head stay
        /// Headphones, while anything else under the skeleton, hand-held props included, becomes
        /// Hands.
        /// </summary>
        public static Part Classify(GameObject obj, Transform player)
        {
            if (obj.GetComponent<ParticleSystem>() != null) return Part.Effects;
            for (Transform transform = obj.transform.parent; transform != null && transform != player; transform = transform.parent)
            {
                if (transform.name == HeadBone) return Part.Headphones;
                if (transform.name == Skeleton) return Part.Hands;
            }
            return Part.Placed;
        }


        /// <summary>
        /// Effects, and any group not listed, falls to the default.
        /// </summary>
        public static string Name(Part part)
        {
            switch (part)
            {
                case Part.Desk: return "Desk";
                case Part.Placed: return "Placed objects";
                case Part.Hands: return "In your hands";
                case Part.Headphones: return "Headphones";
                case Part.Floaties: return "Floater and water bed";
                default: return "Sleep Zzz";
            }
        }


        /// <summary>
        /// Groups without a hint return empty text, which ToggleRow skips.
        /// </summary>
        public static string Help(Part part)
        {
            switch (part)
            {
                case Part.Placed: return "laptop, easel, treadmill";
                case Part.Hands: return "book, phone, pen";
                case Part.Floaties: return "you sit lower";
                default: return "";
            }
        }


        // A word short enough for a row's end.
        public static string Short(Part part)
        {
            // Empty for the groups that never get per-object rows in the window.
            switch (part)
            {
                case Part.Placed: return "placed";
                case Part.Hands: return "in hand";
                case Part.Headphones: return "headphones";
                default: return "";
            }
        }


        // Display names for the known props.
        static readonly Dictionary<string, string> Labels = new Dictionary<string, string>
        {
            { "MD_Book", "Book" },
            { "MD_Laptop", "Laptop (desk)" },
            { "MD_Tablet", "Tablet" },
            { "MD_TabletPen", "Tablet pen" },
            { "MD_Console", "Game controller" },
            { "MD_ConsoleDeck", "Handheld console" },
            { "MD_Latte", "Latte" },
            { "MD_Chopstick", "Chopsticks" },
            { "MD_RamenBowl", "Ramen bowl" },
            { "MD_Dumbbell_L", "Left dumbbell" },
            { "MD_Dumbbell_R", "Right dumbbell" },
            { "MD_Headphone", "Headphones" },
            { "MD_Notebook", "Notebook" },
            { "MD_Pencil", "Pencil" },
            { "MD_Rope", "Jump rope" },
            { "MD_Handle_L", "Left rope handle" },
            { "MD_Handle_R", "Right rope handle" },
            { "MD_PaintBrush", "Paintbrush" },
            { "MD_Easle", "Easel" },
            { "MD_WatercolorBrush", "Watercolour brush" },
            { "MD_WatercolorSetup", "Watercolour set" },
            { "MD_Drawing0Pencil", "Drawing pencil" },
            { "MD_DrawingMiniCanvas", "Sketchpad" },
            { "MD_Knit_L", "Left knitting needle" },
            { "MD_Knit_R", "Right knitting needle" },
            { "MD_Crochet_L", "Crochet work" },
            { "MD_CrochetNeedle_R", "Crochet hook" },
            { "MD_Reader", "E-reader" },
            { "MD_Manga", "Manga" },
            { "MD_Dactilo", "Typewriter" },
            { "MD_Write_NotePAd", "Notepad" },
            { "MD_Write_Tablet", "Tablet (writing)" },
            { "MD_Sweep", "Broom" },
            { "MD_VacuumCleaner", "Vacuum cleaner" },
            { "MD_IroinTable", "Ironing board" },
            { "MD_Iron", "Iron" },
            { "MD_Marshmallow", "Marshmallow stick" },
            { "MD_CharSheet", "Character sheet" },
            { "MD_CharSheetL", "Character sheet 2" },
            { "MD_Treadmill", "Treadmill" },
            { "MD_Cellphone", "Phone" },
            { "MD_CellphoneBrowse", "Phone (browsing)" },
            { "MD_LaptopGround", "Laptop (ground)" },
            { "fx_Sleep", "Zzz" },
            { "fx_SleepDesk", "Zzz (desk)" },
            { "MD_BedLaptop", "Laptop (water bed)" },
            { "MD_FloaterLaptop", "Laptop (floater)" },
            { "MD_WaterBook", "Book (floating)" },
            { "MD_WaterManga", "Manga (floating)" },
            { "MD_WaterReader", "E-reader (floating)" },
            { "MD_WaterPhone", "Phone (floating)" },
            { "MD_Coconut", "Coconut" },
            { "MD_WaterPencil", "Pencil (floating)" },
            { "MD_WaterNotebook", "Notebook (water bed)" },
            { "MD_Watermelon", "Watermelon" },
            { "MD_GroundLaptop_S", "Laptop (ground, low)" },
            { "MD_Bento", "Bento box" },
            { "MD_Onigiri", "Onigiri" },
            { "MD_LaptopBrowsingDesk", "Laptop (browsing)" },
        };


        // The name to show: from the table when known, otherwise built from the object's own name,
        // dropping the MD_/fx_ prefix and turning a trailing "_L" / "_R" into "(left)" / "(right)".
        public static string Label(string objectName)
        {
            // A table entry wins; only unknown names are built below.
            if (Labels.TryGetValue(objectName, out string label)) return label;

            string name = objectName;
            // The prefix check is case-sensitive, so "md_" stays.
            if (name.StartsWith("MD_") || name.StartsWith("fx_")) name = name.Substring(3);

            string hand = "";
            // At most one side suffix is taken, and "_L" is tried first.
            if (name.EndsWith("_L")) { hand = " (left)"; name = name.Substring(0, name.Length - 2); }
            else if (name.EndsWith("_R")) { hand = " (right)"; name = name.Substring(0, name.Length - 2); }

            // CamelCase and underscores become separate words.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (c == '_') { sb.Append(' '); continue; }
                // A capital right after a lower-case letter starts a new word and is lowered. The
                // first letter, and capitals after underscores or other capitals, keep their case,
                // so "MD_WaterBottle_L" gives "Water bottle (left)".
                bool newWord = i > 0 && char.IsUpper(c) && char.IsLower(name[i - 1]);
                if (newWord) sb.Append(' ');
                sb.Append(sb.Length == 0 ? c : newWord ? char.ToLowerInvariant(c) : c);
            }

            string words = sb.ToString().Trim();
            // If nothing is left, as with "MD_", the raw object name is used, still followed by
            // any side word.
            return (words.Length > 0 ? words : objectName) + hand;
        }
    }
}
