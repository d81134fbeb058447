/*
 * Parses hex colour codes into Color and strips bracket-style markup tags from text. ToColor first
 * checks that the whole string parses as hex, then picks a layout by length. Lengths 3 and 4 use
 * one digit per channel, and lengths 6 and 8 use two. _ToColorValue scales each part to 0–1. Any
 * other length, or null, empty or non-hex input, yields Color.clear.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Common
{
    public static class StringExt
    {
        const RegexOptions OPTIONS = RegexOptions.IgnoreCase;

        #region ColorFromCode

        /// <summary>
        /// 指定の色コードをColor値に変換する
        /// RGB形式、RGBA形式
        /// 短縮形、通常形
        /// [-]色コードは無視する
        /// </summary>
        public static Color ToColor (this string value)
        {
            // Color.clear is also what a real code of 0000 or 00000000 produces, so a failed parse
            // looks the same as transparent black.
            Color retColor = Color.clear;
            if (!string.IsNullOrEmpty (value) && _IsCode (value)) {
                switch (value.Length) {
                case 3:
                    // The three-argument Color constructor sets alpha to 1, so the 3- and 6-digit
                    // forms are always opaque.
                    retColor = new Color (_ToColorValue (value.Substring (0, 1)), _ToColorValue (value.Substring (1, 1)), _ToColorValue (value.Substring (2, 1)));
                    break;
                case 4:
                    retColor = new Color (_ToColorValue (value.Substring (0, 1)), _ToColorValue (value.Substring (1, 1)), _ToColorValue (value.Substring (2, 1)), _ToColorValue (value.Substring (3, 1)));
                    break;
                case 6:
                    retColor = new Color (_ToColorValue (value.Substring (0, 2)), _ToColorValue (value.Substring (2, 2)), _ToColorValue (value.Substring (4, 2)));
                    break;
                case 8:
                    retColor = new Color (_ToColorValue (value.Substring (0, 2)), _ToColorValue (value.Substring (2, 2)), _ToColorValue (value.Substring (4, 2)), _ToColorValue (value.Substring (6, 2)));
                    break;
                }
            }

            return retColor;
        }

        /// <summary>
        /// コードかどうか判定する
        /// </summary>
        /// <returns><c>true</c>, if code was ised, <c>false</c> otherwise.</returns>
        static bool _IsCode (string value)
        {
            bool isCode = true;
            try {
                // Only whether parsing throws matters; the parsed number is discarded.
                System.Convert.ToInt32 (value, 16);
                isCode = !value.StartsWith ("0x", StringComparison.OrdinalIgnoreCase);
            } catch (Exception) {
                isCode = false;
            }
            return isCode;
        }

        /// <summary>
        /// カラー値に変換する
        /// </summary>
        /// <returns>The color value.</returns>
        static float _ToColorValue (string value)
        {
            int workValue = System.Convert.ToInt16 (value, 16);

            if (value.Length == 1) {
                // A single digit is doubled. For example, "A" (10) becomes 10*16+10 = 170, the
                // same as "AA", giving 170/255 ≈ 0.667.
                workValue = workValue * 16 + workValue;
            }

            return workValue / 255.0f;
        }

        #endregion //ColorFromCode
        
        #region Common
        
        /// <summary>
        /// BBCodeの削除
        /// </summary>
        /// <returns>The BB code.</returns>
        /// <param name="self">String.</param>
        public static string RemoveBBCode(this string self)
        {
            // Each pattern uses a lazy (.*?). With two tag pairs on one line, each pair is matched
            // separately. Because . does not match newlines, pairs that span lines are left
            // untouched.
            self = Regex.Replace(self, "\\[b\\](.*?)\\[\\/b\\]", "$1", RegexOptions.IgnoreCase); // [b]～[/b] 太字
            self = Regex.Replace(self, "\\[i\\](.*?)\\[\\/i\\]", "$1", RegexOptions.IgnoreCase); // [i]～[/i] 斜体
            self = Regex.Replace(self, "\\[u\\](.*?)\\[\\/u\\]", "$1", RegexOptions.IgnoreCase); // [u]～[/u] 下線
            self = Regex.Replace(self, "\\[s\\](.*?)\\[\\/s\\]", "$1", RegexOptions.IgnoreCase); // [s]～[/s] 取り消し線
            self = Regex.Replace(self, "\\[sub\\](.*?)\\[\\/sub\\]", "$1", RegexOptions.IgnoreCase); // [sub]～[/sub] 下付き
            self = Regex.Replace(self, "\\[sup\\](.*?)\\[\\/sup\\]", "$1", RegexOptions.IgnoreCase); // [sup]～[/sup] 上付き
            // The lazy .*? ends the url parameter at the first ], so only the opening tag's
            // parameter is dropped.
            self = Regex.Replace(self, "\\[url=.*?\\](.*?)\\[\\/url\\]", "$1", RegexOptions.IgnoreCase); // [url="指定URL"]～[/url] リンク
            // Only six-digit colour tags are removed. The 3-, 4- and 8-digit forms that ToColor
            // accepts stay in the text.
            self = Regex.Replace(self, "\\[[0-9a-f]{6}\\](.*?)\\[\\-\\]", "$1", RegexOptions.IgnoreCase); // [色指定]～[-] カラー
            return self;
        }
        
        #endregion //Common
    }
}
