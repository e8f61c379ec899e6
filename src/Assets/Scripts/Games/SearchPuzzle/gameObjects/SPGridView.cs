/*
 * Builds the on-screen letter grid from a SearchPuzzleGridDm and turns pointer gestures into word
 * selections. InitGrid sizes the layout, creates one cell view per charTable entry, fills empty
 * cells with random letters and then binds word letters through DrawGrid. A press sets the
 * selection drawer's start cell, dragging moves its end cell by raycasting under the pointer, and
 * release compares the two cells' letter entities with the grid's words. A matching word not yet
 * found gets a copy of the drawer as a lasting highlight and is reported to the play scene.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common.Utils.Display;
using Assets.Scripts.Games.SearchPuzzle.gameModel;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Games.SearchPuzzle.gameObjects
{
    public class SPGridView : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler, IEndDragHandler, IBeginDragHandler
    {
        public SPGridCellView cellPrefab;
        private SearchPuzzleGridDm gridDm;
        public SPGridCellView[,] cells;
        public SpSelectionDrawer selectionDrawer;
        public UnityEngine.UI.GridLayoutGroup layoutGroup;

        /// <summary>
        /// Only cells that carry a word's letter, filled by DrawGrid; a crossing cell is listed
        /// once per word.
        /// </summary>
        public List<SPGridCellView> cellViewList;

        public RectTransform rect;

        /// <summary>
        /// Copies of selectionDrawer left on screen by TickBtnAction and EmphasizeSelectedWords.
        /// </summary>
        private List<SpSelectionDrawer> selections;
        public Camera cam;
        private void Start()
        {

        }


        public void InitGrid(SearchPuzzleGridDm gridDm)
        {
            this.gridDm = gridDm;

            layoutGroup.constraintCount = SearchPuzzleDm.colNum;
            // Each cell gets an equal share of the grid's rect, e.g. 700 wide over 7 columns gives
            // 100.
            var cw = rect.rect.width / SearchPuzzleDm.colNum;
            var ch = rect.rect.height / SearchPuzzleDm.rowNum;
            layoutGroup.cellSize = new Vector2(cw, ch);

            ClearGrid();
            selections = new List<SpSelectionDrawer>();
            cells = new SPGridCellView[SearchPuzzleDm.rowNum, SearchPuzzleDm.colNum];

            // The font size is set on the prefab before cloning, so every cell created below
            // inherits it: 65 at difficulty 3, 80 at 1 and 70 otherwise.
            if (SearchPuzzlePlayScene.instance.diff == 3)
            {
                cellPrefab.label.fontSize = 65;
            }
            else if (SearchPuzzlePlayScene.instance.diff == 1)
            {
                cellPrefab.label.fontSize = 80;
            }
            else
                cellPrefab.label.fontSize = 70;

            for (var r = 0; r < SearchPuzzleDm.rowNum; r++)
            {
                for (var c = 0; c < SearchPuzzleDm.colNum; c++)
                {
                    var ch1 = gridDm.charTable[r, c];
                    // Cells are created row by row, so the layout group's child order follows
                    // charTable.
                    var cell = Instantiate(cellPrefab, transform,false);
                    cell.gameObject.SetActive(true);
                    cell.label.text = ch1.ToString();
                    // Filler cells have no entries in the grid's letterEntityList, so a selection
                    // that starts or ends on one finds no word.
                    if (ch1 == SearchPuzzleGridDm.EMPTY_CHAR)
                    {
                        var randomChar = SpAlphabet.GetRandomLetter();
                        var entity = new SpLetterEntity()
                        {
                            rowIndex = r,
                            colIndex = c,
                            letter = randomChar,
                            orderIndex = -1,
                            wordId = -1
                        };
                        cell.InitCell(entity);
                        cell.label.text = randomChar.ToString();
                    }
                    cells[r, c] = cell;
                    // The cell_ prefix is what TryGetCellView looks for when resolving a hit
                    // object.
                    cell.name = $"cell_{r}_{c}";
                }
            }

            // The template is hidden after cloning; each clone was activated on its own above.
            cellPrefab.gameObject.SetActive(false);
            layoutGroup.constraintCount = SearchPuzzleDm.colNum;
            // Word cells are bound to their letter entities only here.
            DrawGrid(gridDm.entityList);
        }

        private void ClearGrid()
        {
            if (cells != null)
            {
                int rows = cells.GetLength(0);
                int cols = cells.GetLength(1);

                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < cols; c++)
                    {
                        var cell = cells[r, c];
                        if (cell)
                        {
                            GameObject.Destroy(cell.gameObject);
                        }
                        cells[r, c] = null;
                    }
                }
            }

            layoutGroup.transform.DetachChildren();
            selections.ClearViewList();
            cellViewList.ClearViewList();
        }

        /// <summary>
        /// Draws a lasting bar from the word's first to its last letter on a fresh copy of
        /// selectionDrawer; setting the end cell after the start makes the copy work out its length
        /// and angle.
        /// </summary>
        public void TickBtnAction(SPWordEntity randItem)
        {
            SpLetterEntity firstLetter = randItem.letters.First();
            SpLetterEntity lastLetter = randItem.letters.Last();
            var cv1 = GetCellView(firstLetter.rowIndex, firstLetter.colIndex);
            var cv2 = GetCellView(lastLetter.rowIndex, lastLetter.colIndex);
            var sel = Instantiate(selectionDrawer, selectionDrawer.transform.parent, false);
            sel.startCell = null;
            sel.endCell = null;
            sel.EmphasizeAction();
            sel.SetStartCell(cv1);
            sel.SetEndCell(cv2);
            selections.Add(sel);
            
            // As the last sibling it draws above the cells and the earlier bars.
            sel.transform.SetAsLastSibling();
        }

        public SPGridCellView GetCellView(int rowIndex, int colIndex)
        {
            // Searches only cellViewList, so it finds word cells alone; First throws when no word
            // cell sits at that position.
            var res = cellViewList.Where(x => x.model.rowIndex == rowIndex && x.model.colIndex == colIndex).First();
            return res;
        }

        public List<SPGridCellView> GetCellViews(int rowIndex, int colIndex)
        {
            var sum = cellViewList.Where(x => x.model.rowIndex == rowIndex && x.model.colIndex == colIndex);
            var n = sum.ToList();

            return n;
        }

        /// <summary>
        /// Rebuilds cellViewList and binds each word letter's cell to its entity; a crossing cell
        /// gets InitCell once per word, in entityList order.
        /// </summary>
        public void DrawGrid(List<SPWordEntity> wordList)
        {
            cellViewList = new List<SPGridCellView>();
            foreach (var word in wordList)
            {
                foreach (var letter in word.letters)
                {
                    var col = letter.colIndex;
                    var row = letter.rowIndex;
                    var curCell = cells[row, col];
                    curCell.InitCell(letter);
                    curCell.DebugDraw(word.direction);
                    cellViewList.Add(curCell);
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }

        public Image pointerImg;

        public void OnDrag(PointerEventData eventData)
        {
            // Raycasts at the current pointer position to find the cell under the finger.
            var cv = TryGetCellView(eventData.position);
            if (cv)
            {
                selectionDrawer.SetEndCell(cv);
            }
            else
            {
                Debug.Log("drag object bulunamadı");
            }
            return;
        }


        public void OnPointerDown(PointerEventData eventData)
        {
            // The press raycast gives the first object hit; TryGetCellView accepts the cell itself
            // or a child of it, such as its label.
            var go1 = eventData.pointerPressRaycast.gameObject;
            var cv = TryGetCellView(go1);
            Debug.Log("down : " + go1.name);

            if (cv)
            {
                selectionDrawer.SetStartCell(cv);
                return;
            }
            else
            {
                Debug.Log("component bulunamadı");
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            CheckSelectionState();
        }

        /// <summary>
        /// Runs on release; with no start or end cell the press did not make a full selection and
        /// the selection is dropped.
        /// </summary>
        void CheckSelectionState()
        {
            if (!selectionDrawer.startCell || !selectionDrawer.endCell)
            {
                selectionDrawer.Clear();
                return;
            }
            var s = selectionDrawer.startCell.model;
            var e = selectionDrawer.endCell.model;

            // A cell shared by crossing words yields several letter entities, so the two ends are
            // compared word by word.
            var firstLetterEntityList = gridDm.GetCellLetters(s.rowIndex, s.colIndex);
            var lastLetterEntityList = gridDm.GetCellLetters(e.rowIndex, e.colIndex);

            SpLetterEntity lastCell = null;
            SpLetterEntity firstFoundCell = null;
            SpLetterEntity startFoundCell = null;

            // Takes the first word id present at both ends. Example: for "EV" placed at (0,0) and
            // (0,1), dragging between those cells finds their common wordId even when another word
            // also crosses one end.
            foreach (var cellItem in firstLetterEntityList)
            {
                var foundItem = lastLetterEntityList.SingleOrDefault(x => x.wordId == cellItem.wordId);
                if (foundItem != null)
                {
                    firstFoundCell = cellItem;
                    startFoundCell = cellItem;
                    lastCell = foundItem;
                    break;
                }
            }

            if (firstFoundCell != null && startFoundCell != null && lastCell != null && (firstFoundCell.wordId == lastCell.wordId))
            {
                // Word ids are the words' orderIndex values, which each SpLetterEntity copies into
                // wordId.
                var wordEntity = gridDm.entityList.SingleOrDefault(x => x.wordText.orderIndex == firstFoundCell.wordId);
                if (!wordEntity.found)
                {
                    // These are reference comparisons: GetCellLetters returns the same objects the
                    // word holds in letters, so isTrue means the drag ran from first to last
                    // letter and isrvs from last to first. A drag between two middle letters
                    // matches neither.
                    var isTrue = wordEntity.letters.First() == firstFoundCell && wordEntity.letters.Last() == lastCell;
                    var isrvs = wordEntity.letters.First() == lastCell && wordEntity.letters.Last() == firstFoundCell;
                    
                    if (isTrue)
                    {
                        EmphasizeSelectedWords(wordEntity);


                        return;
                    }
                    else if (isrvs)
                    {
                        EmphasizeSelectedWords(wordEntity);
                        return;
                    }
                }
            }
            // Any other release, including one over a word already found, drops the current bar.
            selectionDrawer.Clear();
        }

        /// <summary>
        /// Instantiate copies the drawer with its current size, position and rotation, leaving a
        /// bar over the word; the copy's cell references are cleared so later drags do not touch
        /// it.
        /// </summary>
        void EmphasizeSelectedWords(SPWordEntity wordEntity)
        {
            var sel = Instantiate(selectionDrawer, selectionDrawer.transform.parent, false);
            sel.startCell = null;
            sel.endCell = null;
            sel.EmphasizeAction();

            sel.transform.SetAsLastSibling();
            selections.Add(sel);

            SearchPuzzlePlayScene.instance.WordFoundAction(wordEntity);
        }

        SPGridCellView TryGetCelView(PointerEventData eventData)
        {
            var go1 = eventData.pointerEnter;
            return TryGetCellView(go1);
        }

        /// <summary>
        /// Accepts the hit object, or its direct parent, when the name contains cell_.
        /// </summary>
        SPGridCellView TryGetCellView(GameObject go)
        {
            if (go.name.Contains("cell_"))
            {
                return go.GetComponent<SPGridCellView>();
            }
            else if (go.transform.parent.name.Contains("cell_"))
            {
                return go.transform.parent.GetComponent<SPGridCellView>();
            }
            return null;
        }

        /// <summary>
        /// Raycasts every UI object under the given screen position through the current
        /// EventSystem.
        /// </summary>
        public List<RaycastResult> GetRaycastList(Vector2 position)
        {
            var eventData = new PointerEventData(EventSystem.current);
            eventData.pointerId = -1;
            eventData.position = position;
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            return results;
        }
        /// <summary>
        /// Checks each hit's parent first, then the hit itself; the first cell found wins.
        /// </summary>
        SPGridCellView TryGetCellView(Vector2 position)
        {
            var allObjects = GetRaycastList(position);

            foreach (var foundObject in allObjects)
            {
                var go1 = foundObject.gameObject;
                if (go1.transform.parent.name.Contains("cell_"))
                {
                    return go1.transform.parent.GetComponent<SPGridCellView>();
                }
                else if (go1.name.Contains("cell_"))
                {
                    return go1.GetComponent<SPGridCellView>();
                }
            }

            return null;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }
    }
}
