/*
 * Groups stateless helpers shared by other scripts, from price and text conversions to array
 * growth and recursive walks over a GameObject's children. The only data held are two constants,
 * and the recursive helpers visit children depth first.
 */
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;

namespace SampleClassLibrary
{
    public static class Utility
    {
        // one gold is worth 100 cash
        private const int CashPerGold = 100;
        private static string[] badWords = new string[] { "fuck", "shit", "bitch", "cunt", "asshole", "dick", "cock", "pussy", "whore", "slut", "nigger", "faggot" };

        public static float Round(float value)
        {
            return Round(value, 3);
        }

        /// <summary>
        /// Math.Round rounds midpoints to the even neighbour in double precision, e.g. 2.5 with 0
        /// digits gives 2.
        /// </summary>
        public static float Round(float value, int digits)
        {
            return (float)System.Math.Round(value, digits);
        }

        public static string MD5(string value)
        {
            byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(value));
            // Gives 32 lowercase hex characters, so a hash passed to HashMatch must be lowercase
            // to match.
            return System.Convert.ToHexString(hash).ToLower();
        }

        public static bool HashMatch(string value, string hash)
        {
            return MD5(value) == hash;
        }

        public static int CashCostToGoldCost(int cashCost)
        {
            // Rounds up, so any part of 100 cash costs a whole gold, e.g. 250 gives 3 and 0 gives
            // 0.
            return Mathf.CeilToInt((float)cashCost / CashPerGold);
        }

        public static int MemberDiscount(int cost)
        {
            // Members pay 80 percent rounded to the nearest whole number, e.g. 99 becomes 79.
            return GameState.IsMember ? Mathf.RoundToInt(cost * 0.8f) : cost;
        }

        public static string RandomString(int length)
        {
            StringBuilder digits = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                // Int Range excludes the top bound, so each character is a digit from 0 to 9.
                digits.Append(Random.Range(0, 10));
            }
            return digits.ToString();
        }

        public static string CleanString(string value)
        {
            return value.Trim();
        }

        public static bool IsValidEmail(string email)
        {
            return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        public static bool HasBadWords(string text)
        {
            string lower = text.ToLower();
            foreach (string word in badWords)
            {
                // Matches substrings of the lowercased text, so a listed word inside a longer word
                // also counts.
                if (lower.Contains(word))
                {
                    return true;
                }
            }
            return false;
        }

        public static string FriendlyRaceType(string raceType)
        {
            string[] words = raceType.ToLower().Split('_');
            for (int i = 0; i < words.Length; i++)
            {
                // Capitalises the first letter of each underscore part, e.g. HEADS_UP gives Heads
                // Up; an empty part, as from a doubled underscore, throws.
                words[i] = char.ToUpper(words[i][0]) + words[i].Substring(1);
            }
            return string.Join(" ", words);
        }

        public static Color GetColorFromName(string name)
        {
            switch (name.ToUpper())
            {
                case "ORANGE": return new Color(0.75f, 0.30f, 0.00f);
                case "BLUE": return new Color(0.00f, 0.20f, 0.75f);
                case "YELLOW": return new Color(1.00f, 1.00f, 0.00f);
                case "RED": return new Color(0.50f, 0.00f, 0.00f);
                case "BLACK": return new Color(0.20f, 0.20f, 0.20f);
                case "GREEN": return new Color(0.0f, 0.5f, 0.00f);
                case "GOLD": return new Color(0.95f, 0.66f, 0.0f);
                // WHITE shares the default, so unknown names also give white.
                case "WHITE":
                default: return Color.white;
            }
        }

        public static GameObject[] AddToGameObjectArray(GameObject item, GameObject[] array)
        {
            return Append(item, array);
        }

        public static int[] AddToIntArray(int item, int[] array)
        {
            return Append(item, array);
        }

        public static MultiplayerRace[] AddToMultiplayerRaceArray(MultiplayerRace item, MultiplayerRace[] array)
        {
            return Append(item, array);
        }

        private static T[] Append<T>(T item, T[] array)
        {
            // Each append copies into a new array one longer, so callers must keep the returned
            // array.
            T[] result = new T[array.Length + 1];
            array.CopyTo(result, 0);
            result[array.Length] = item;
            return result;
        }

        public static GameObject FindChild(GameObject parent, string name, bool nameContained, bool recursive)
        {
            foreach (Transform child in parent.transform)
            {
                // Returns the first match in depth-first order, which can be a grandchild ahead of
                // a later direct child.
                if (nameContained ? child.name.Contains(name) : child.name == name)
                {
                    return child.gameObject;
                }
                if (recursive)
                {
                    GameObject found = FindChild(child.gameObject, name, nameContained, true);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        // leaves a car for show: its meshes, colliders and what styles and wraps it
        public static void RemoveAllComponents(GameObject target, bool includeChildren)
        {
            foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
            {
                // Only these two script types survive; when includeChildren is set, scripts on
                // children are handled the same way.
                if (!(script is ApplyVehicleStyle) && !(script is TextureScaler))
                {
                    Object.Destroy(script);
                }
            }
            if (includeChildren)
            {
                foreach (Transform child in target.transform)
                {
                    RemoveAllComponents(child.gameObject, true);
                }
            }
        }

        public static void SetLayer(GameObject target, int layer)
        {
            target.layer = layer;
            foreach (Transform child in target.transform)
            {
                SetLayer(child.gameObject, layer);
            }
        }
    }
}
