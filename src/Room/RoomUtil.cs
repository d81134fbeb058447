/*
 * Grid size constants plus an overlap test for two rectangles on the room grid. An object facing
 * left or right first has its width and depth swapped, and then the plain size-based comparison
 * runs.
 */
using UnityEngine;

namespace Room {
 public static class RoomUtil {

  public const int        GRID_W              = 180;
  public const int        GRID_H              = 72;
  public const int        ROOM_SIZE           = 12;
  public const int        ROOM_HEIGHT         = 5;
  public const FilterMode FILTER_MODE         = FilterMode.Point;

  public static bool IsOverlappedGridObjects( int objA_PosX, int objA_PosY, int objA_SizeX, int objA_SizeY, int objA_Direction, int objB_PosX, int objB_PosY, int objB_SizeX, int objB_SizeY, int objB_Direction ) {

   // 家具・動物の場合、方向によってはサイズが入れ替わる
   if ( objA_Direction == ( int )EditData_Item.Direction.left || objA_Direction == ( int )EditData_Item.Direction.right ) {
    int rotate = objA_SizeX;
    objA_SizeX = objA_SizeY;
    objA_SizeY = rotate;
   }

   // 家具・動物の場合、方向によってはサイズが入れ替わる
   if ( objB_Direction == ( int )EditData_Item.Direction.left || objB_Direction == ( int )EditData_Item.Direction.right ) {
    int rotate = objB_SizeX;
    objB_SizeX = objB_SizeY;
    objB_SizeY = rotate;
   }

   // サイズが確定したので、サイズなしの判定メソッドを実行
   return IsOverlappedGridObjects( objA_PosX, objA_PosY, objA_SizeX, objA_SizeY, objB_PosX, objB_PosY, objB_SizeX, objB_SizeY );
  }

  public static bool IsOverlappedGridObjects( int objA_PosX, int objA_PosY, int objA_SizeX, int objA_SizeY, int objB_PosX, int objB_PosY, int objB_SizeX, int objB_SizeY ) {
   // Each span is inclusive and ends at pos + size - 1. For example, A at X 0 with size 2 covers
   // cells 0–1, and B at X 2 needs 2 <= 1 to overlap, which fails. So objects that only touch
   // edges do not overlap.
   return objA_PosX <= objB_PosX + objB_SizeX - 1 && objB_PosX <= objA_PosX + objA_SizeX - 1 && objA_PosY <= objB_PosY + objB_SizeY - 1 && !( objB_PosY > objA_PosY + objA_SizeY - 1 );
  }
 }
}
