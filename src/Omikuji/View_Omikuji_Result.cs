using UnityEngine;
using Data;

namespace Omikuji {
/// <summary>
/// おみくじの結果 (also captured for a Note post)
/// </summary>
public class View_Omikuji_Result : ViewBase
{

    public void Init( OmikujiData data )
    {
        GetScript<UISprite>( "ResultSprite" ).spriteName = "omikuji_result_" + data.result_id;
    }
}
}
