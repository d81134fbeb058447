/*
 * Component exposing one public integer category number.
 */
using UnityEngine;
using Regist;

namespace Regist
{
    public class CoordinateCategoryButton : MonoBehaviour
    {
        public int categoryNum;
    }
}
