using UnityEngine;
using Data;

namespace Omikuji {
/// <summary>
/// おみくじ結果 (the drawn result: its sprite by result_id).
/// </summary>
public class View_Omikuji_Result : ViewBase {

    public void Init( OmikujiData omikujiData )
    {
        GetScript<UISprite>( "ResultSprite" ).spriteName = "img_omikuji_result0" + omikujiData.result_id;
    }
}
}
