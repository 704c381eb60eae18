/*
 * Paged level-selection grid. SetLevelData must be called first: it stores the level source,
 * computes the page count and picks a starting page. Until then OnGUI only runs the base panel
 * drawing. Each frame the grid rectangle is split into colCount by rowCount cells, and the level
 * source draws each cell. Previous and next buttons move between pages.
 */
using UnityEngine;
using StemFramework.UI;
using System;

namespace StemFramework.ConstructGame {
	[Serializable]
	public class LevelProgressData {
		/// <summary>
		/// Per-level record of the best efficiency reached, starting at zero.
		/// </summary>
		public float bestEfficiency = 0f;
	}
	
	public class LevelSelectMenu : StemFramework.UI.GUIPanelBase {

		public string title;
		public int colCount;
		public int rowCount;
		public PercentRect titleRect;
		public PercentRect gridRect;
		public PercentRect nextButtonRect;
		public PercentRect prevButtonRect;
		public PercentRect pageNumberRect;
		public string nextButtonLabel;
		public string prevButtonLabel;
		public float rowMargin;
		public float colMargin;
		
		private IGameLevelData _gameLevelData = null;
		private bool _levelInfoSet = false;
		private int _pageCount = 0;

		private int _currentPageIndex = 0;
		public int currentPageIndex {
			get { return _currentPageIndex; }
			private set { _currentPageIndex = value; }
		}

		protected override void Awake() {
			_levelInfoSet = false;
		}
		
		protected override void Start() {
		}

		protected override void OnGUI() {
			base.OnGUI();

			if( _levelInfoSet ) {
				GUI.skin = guiSkin;

				GUI.Box(panelRect.GetRect(GUIUtils.ScreenRect), "", "box" );

				GUI.Label( titleRect.GetRect( panelRect ), title, "box" );
				Rect gridRect = this.gridRect.GetRect( panelRect );

				for( int rowIndex = 0; rowIndex < rowCount; ++rowIndex ) {
					for( int colIndex = 0; colIndex < colCount; ++colIndex ) {
						// Levels are numbered across pages row by row. With 3 columns and 2 rows,
						// page 1, row 1, column 2 gives 6 + 3 + 2 = 11.
						int levelIndex = ( currentPageIndex * rowCount * colCount ) + ( rowIndex * colCount ) + colIndex;
						// The break ends only the column loop; later rows also stop at their first
						// column, so the last page is filled only partly.
						if( levelIndex >= _gameLevelData.GetLevelCount() ) {
							break;
						}

						PercentRect levelInfoRect = new PercentRect();
						// Each cell gets an equal share of the grid. Every column except the last,
						// and every row except the last, shrinks by its margin, so gaps appear
						// between cells but not at the outer edges.
						levelInfoRect.width = ( 1f / colCount ) * gridRect.width;
						levelInfoRect.height = ( 1f / rowCount ) * gridRect.height;
						levelInfoRect.wPercent = 100f;
						levelInfoRect.hPercent = 100f;
						levelInfoRect.x = gridRect.x + ( colIndex * levelInfoRect.width );
						levelInfoRect.y = gridRect.y + ( rowIndex * levelInfoRect.height );
						if( colIndex != ( colCount - 1 ) ) {
							levelInfoRect.width -= colMargin;
						}
						if( rowIndex != ( rowCount - 1 ) ) {
							levelInfoRect.height -= rowMargin;
						}

						_gameLevelData.DrawLevelInfo( levelInfoRect, levelIndex );
					}
				}
				
				// Page number and paging buttons appear only when there is more than one page.
				// Each button is disabled at its end of the range, and the index is clamped as
				// well.
				if( _pageCount > 1 ) {
					GUI.Label( pageNumberRect.GetRect( panelRect ), ( currentPageIndex + 1 ) + "/" + _pageCount );
					
					GUI.enabled = ( currentPageIndex != 0 );
					if( GUIUtils.SFXButton(prevButtonRect.GetRect(panelRect), prevButtonLabel ) ) {
						currentPageIndex -= 1;
						currentPageIndex = ( currentPageIndex < 0 ) ? 0 : currentPageIndex;
					}
					
					GUI.enabled = ( currentPageIndex != ( _pageCount - 1 ) );
					if( GUIUtils.SFXButton( nextButtonRect.GetRect( panelRect ), nextButtonLabel ) ) {
						currentPageIndex += 1;
						currentPageIndex = ( currentPageIndex > ( _pageCount - 1 ) ) ? ( _pageCount - 1 ) : currentPageIndex;
					}
				}
			}
		}

		public void SetLevelData( IGameLevelData levelData, int pageIndex = 0 ) {
			_gameLevelData = levelData;

			int levelsPerPage = rowCount * colCount;
			// Page count rounds up: 10 levels at 3 by 2 (6 per page) gives Ceil(1.67) = 2 pages;
			// zero levels gives zero pages.
			_pageCount = (int)Mathf.Ceil( (float)levelData.GetLevelCount() / (float)levelsPerPage );

			// An out-of-range starting page falls back to the first page.
			currentPageIndex = ( pageIndex < _pageCount ) ? pageIndex : 0;
			
			_levelInfoSet = true;
		}
	}
}
