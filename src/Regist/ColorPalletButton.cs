/*
 * Component exposing one public unsigned colour number.
 */
using UnityEngine;
using Regist;

namespace Regist
{
    public class ColorPalletButton : MonoBehaviour
    {
        public uint colorNum;
    }
}
