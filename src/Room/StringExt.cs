using UnityEngine;

namespace Room
{
    static class StringExt
    {
        /// <summary>
        /// 문자열을 Red색상 HTML 형식으로 변환한다
        /// </summary>
        public static string Red( this string value)
        {
            return "<color=red>" + value + "</color>";
        }
    }
}// end namespace
