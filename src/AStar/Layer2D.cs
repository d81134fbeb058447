/*
 * Stores one int per cell of a width-by-height grid in a flat row-major array, with bounds-checked
 * reads and writes.
 */
namespace AStar {
	public class Layer2D {
		//MARK: 定数宣言
		public const int OUT_OF_RANGE = -1;

		//MARK: プライベート変数宣言
		private int[] m_values;

		//メソッド

		public Layer2D() {
		}
		
		public Layer2D(int width, int height) {
			Create(width, height);
		}
		
		public int Width  { get; private set; }
		public int Height { get; private set; }
		
		public void Create(int width, int height) {
			this.Width = width;
			this.Height = height;
			this.m_values = new int[this.Width * this.Height];
		}
		
		public int ToIndex(int x, int y) {
			// Row-major: with Width 10, (3,2) maps to 23; there is no bounds check here.
			return x + y * Width;
		}
		
		//指定の座標が範囲外（Width x Height)かどうかをチェック
		private bool _IsOutOfRange(int x, int y) {
			return x < 0 || this.Width <= x || y < 0 || this.Height <= y;
		}
		
		public int Get(int x, int y) {
			// Before Create, Width and Height are 0, so every read gives OUT_OF_RANGE and every
			// Set returns false.
			if (_IsOutOfRange(x, y)) {
				return Layer2D.OUT_OF_RANGE;
			}
			return this.m_values[y * this.Width + x];
		}

		//valueをセットする
		public bool Set(int x, int y, int v) {
			if (_IsOutOfRange(x, y)) {
				return false;
			}
			
			this.m_values[y * this.Width + x] = v;
			
			return true;
		}
	}
}
