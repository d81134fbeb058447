using Common;
using System;
using UnityEngine;

/// <summary>
/// 디버그 로그 출력들에 대한 common한 쪽에서의 관리
/// </summary>
namespace Room
{
    public static class D
    {
        public static void Log(object message)
        {
        }

        public static void LogWarning(object message)
        {
#if UNITY_EDITOR
            Debug.LogWarning(message);
#endif
        }

        public static void LogError(object message)
        {
#if UNITY_EDITOR
            Debug.LogError(message);
#endif
        }

        public static void Log80(object message)
        {
#if UNITY_EDITOR
            const string StringFormat = "{0,-80}";
            Debug.Log(String.Format(StringFormat, message));
#endif
        }


        public static void Log_RoomGet(Data.RoomGetReceive receive)
        {
                       
        }

        public static void Log_ItemRoomGetList(Data.ItemRoomGetListReceive receive)
        {
            
        }

        static void Log_ItemRoomGetListByCategory(Data.ItemRoomGetListByCategoryReceive receive)
        {
            
        }

        public static void Log_RoomComboGetList(Data.RoomComboGetListReceive receive)
        {
            
        }

        public static void Log_UserGetRandomVisit(Data.UserGetRandomVisitReceive receive)
        {
            
        }       

    }
}// end namespace
