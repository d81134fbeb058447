/*
 * Lays out one scrollable graph page from a GraphScrollUnit's value list, as bars or as a
 * connected line, with x-axis labels under them. Init looks up the three containers once and then
 * calls Reset, which can be called again with new data. Reset sets the labels first, then the
 * shared cell width, then builds the chosen graph type, and finally starts its animation. Labels,
 * bars and line points are pooled: items are created only when the list grows, and leftover items
 * are hidden, zeroed or flattened rather than destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Graph
{
	public class View_Graph_ScrollUnit : ViewBase
	{
		/// <summary>
		/// Horizontal spacing between line points, set by SetGridWidth; MakeLine reads it, so
		/// SetGridWidth must run first.
		/// </summary>
		float m_lineDistance = 0f;
		UIGrid m_X_Grid = null;
		List<UILabel> m_X_Nums = null;

		UIGrid m_barGrid = null;
		UIWidget m_lineWidget = null;
		List<ListItem_GraphBar> m_barList = null;
		List<ListItem_GraphLine> m_lineList = null;

		public void Init( GraphScrollUnit graphUnit, int splitBy, int numMax, int numRed , int barHeight, bool b_red, bool b_anim, int x_showBy, GraphType type )
		{
			InitObject();

			Reset( graphUnit, splitBy, numMax, numRed, barHeight, b_red, b_anim,  x_showBy, type );
		}

		public void Reset( GraphScrollUnit graphUnit, int splitBy, int numMax, int numRed, int barHeight, bool b_red, bool b_anim, int x_showBy, GraphType type )
		{
			MakeValuesX( graphUnit.valueList, x_showBy );
			SetGridWidth( graphUnit.valueList.Count, splitBy );

			switch( type )
			{
				case GraphType.Bar : 
					MakeBar( graphUnit.valueList, numRed, numMax, barHeight, b_red, b_anim ); 
					break;
				case GraphType.Line : 
					MakeLine( graphUnit.valueList, numMax, b_anim ); 
					break;
			}

			SwitchPlay( type );
		}

		void InitObject()
		{
			// Must run before Reset, since every later step uses these containers and lists.
			m_barGrid = GetScript<UIGrid>( "BarGrid" );
			m_barList = new List<ListItem_GraphBar>();

			m_lineWidget = GetScript<UIWidget>( "LineContainer" );
			m_lineList = new List<ListItem_GraphLine>();

			m_X_Grid = GetScript<UIGrid>( "XGrid" );
			m_X_Nums = new List<UILabel>();
		}

		//------------ 그래프 X축 값 생성
		void MakeValuesX( List<GraphXandY> graphXandY, int x_showBy )
		{
			for( int i = 0 ; i < graphXandY.Count ; ++i )
			{
				if( i >= m_X_Nums.Count )
				{
					var obj = GameObjectEx.LoadAndCreateObject( "Prefabs/Graph/XLabel", m_X_Grid.gameObject );
					obj.name = "X_Value[" + graphXandY[i].key_x + "]";

					UILabel label = obj.GetOrAddComponent<UILabel>();
					label.text = graphXandY[i].key_x;

					m_X_Nums.Add( label );
				}
				else
				{
					m_X_Nums[i].text = graphXandY[i].key_x;
				}

				// Shows the first label, the last label, every label whose 1-based index is a
				// multiple of x_showBy, or all labels if x_showBy is 0, but always hides the
				// second-to-last. For 7 labels with x_showBy 3, indices 0, 2 and 6 show; index 5
				// is hidden.
				m_X_Nums[i].gameObject.SetActive( (  x_showBy == 0 || i == 0 || i == ( graphXandY.Count - 1 ) || ( ( i + 1 ) % x_showBy == 0 ) ) && i != ( graphXandY.Count - 2 ) );
			}
			for( int i = graphXandY.Count ; i < m_X_Nums.Count ; ++i ) m_X_Nums[i].gameObject.SetActive( false );
			m_X_Grid.Reposition();
		}

		//------------ 막대형 그래프 생성
		void MakeBar( List<GraphXandY> keyAndValue, int numRed, int numMax, int barHeight, bool b_red, bool b_anim )
		{
			for( int i = 0 ; i < keyAndValue.Count ; ++i )
			{
				if( i >= m_barList.Count )
				{
					var obj = GameObjectEx.LoadAndCreateObject( "Prefabs/Graph/GraphBar", m_barGrid.gameObject );
					obj.name = "GraphBar[" + i + "]";

					ListItem_GraphBar bar = obj.GetComponent<ListItem_GraphBar>();
					bar.Init( keyAndValue[i].value_y, numRed, numMax, barHeight, b_red, b_anim );

					m_barList.Add( bar );
				}
				else
				{
					m_barList[i].Reset( keyAndValue[i].value_y, numRed, numMax, barHeight, b_red, b_anim );
				}
			}
			// Surplus pooled bars are reset to value 0 instead of being removed.
			for( int i = keyAndValue.Count ; i < m_barList.Count ; ++i ) m_barList[i].Reset( 0, numRed, numMax, barHeight, b_red, b_anim );

			m_barGrid.Reposition();
		}

		//------------ 선형 그래프 생성
		void MakeLine( List<GraphXandY> keyAndValue, int numMax, bool b_anim )
		{
			Debug.Log( "makeLIne" );

			for( int i = 0 ; i < keyAndValue.Count ; ++i )
			{
				if( i >= m_lineList.Count )
				{
					var obj = GameObjectEx.LoadAndCreateObject( "Prefabs/Graph/GraphLine", m_lineWidget.gameObject );
					obj.name = "GraphLine[" + i + "]";

					ListItem_GraphLine line = obj.GetOrAddComponent<ListItem_GraphLine>();

					m_lineList.Add( line );
				}
			}

			// Every point is positioned before any link is made, because each link reads the next
			// point.
			for( int i = 0 ; i < keyAndValue.Count ; ++i )
			{
				m_lineList[i].Init( Graph_Define.LINE_X_ZERO + ( m_lineDistance * i ), keyAndValue[i].value_y, numMax, b_anim );
			}
			for( int i = 0 ; i < keyAndValue.Count ; ++i )
			{
				// Each point except the last is joined to the next one; the last gets the
				// no-argument call.
				if( i < keyAndValue.Count - 1 )
				{
					m_lineList[i].SetRotateAndHeight( m_lineList[i+1] );
				}
				else
				{
					m_lineList[i].SetRotateAndHeight();
				}
			}
			// Surplus pooled points get the no-argument call, the same as the last real point.
			for( int i = keyAndValue.Count ; i < m_lineList.Count ; ++i ) m_lineList[i].SetRotateAndHeight();
		}

		//----------------------- 계산
		// ------------ 그래프 Grid width 계산
		void SetGridWidth( int unitCount, int splitBy )
		{
			int width = 30;

			// With splitBy 0 the cell width stays a fixed 30.
			if( splitBy == 0 )
			{
				width = 30;
			}
			else
			{
				// Divides 480 by whichever is larger, splitBy or the number of values, with 30 as
				// the smallest width. For 7 values and splitBy 7: 480 / 7 = 68. For 20 values: 24,
				// which is raised to 30.
				splitBy = ( splitBy > unitCount ) ? splitBy : unitCount;
				width = 480 / splitBy;
				width = ( width > 30 ) ? width : 30;
			}

			m_barGrid.cellWidth = width;
			m_X_Grid.cellWidth = width;
			m_lineDistance = width;
		}

		void SwitchPlay( GraphType type )
		{
			switch( type )
			{
				case GraphType.Bar :
					PlayBar();
					break;
				case GraphType.Line :
					PlayLine();
					break;
			}
		}

		void PlayBar()
		{
			foreach( var bar in m_barList )
			{
				bar.Play();
			}
		}
		void PlayLine()
		{
			// Only the first point is told to play.
			if( m_lineList.Count == 0 ) return;

			m_lineList[0].Play();
		}
	}
}
