/*
 * Holds the fixed result ids and screen texts of the fortune screen; Screen_Omikuji compares
 * result_id with ID_RESULT_NOT_YET to choose between the draw button and the result view.
 */
namespace Omikuji {
public static class OmikujiDefine
{
    public static readonly uint ID_RESULT_NOT_YET = 0;
    public static readonly uint ID_RESULT_DAIKICHI = 1;
    public static readonly uint ID_RESULT_CHUKICHI = 2;
    public static readonly uint ID_RESULT_SHOKICHI = 3;
    public static readonly uint ID_RESULT_SUEKICHI = 4;
    public static readonly uint ID_RESULT_CHOCOKICHI = 5;

    public static readonly string SPEECH_NOT_YET = "「占う」ボタンを\n　タップしてね♪";
    public static readonly string SPEECH_ALREADY = "今日のおみくじはこんな感じでしたよ！";

    // テキスト
    public static readonly string TEXT_BUTTON_DRAW = "占う";
    public static readonly string TEXT_BUTTON_NOTE = "結果をノートに投稿";
}
}
