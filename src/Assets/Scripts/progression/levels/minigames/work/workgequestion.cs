/*
 * Runs a 3 by 3 matching game in which the player picks two cells showing equal amounts. Awake
 * clones a template cell into the grid, and StartGame deals values, two cells per value, and
 * allows input. Cells report finished clicks through OnCellClicked, which collects up to two
 * selections and starts a coroutine that either solves the pair or flashes it as wrong. During
 * that coroutine the state is Animating, and cells ignore new presses until it returns to
 * Interactive. The grid is dealt again when fewer than two unsolved cells remain. An autocomplete
 * option disables input and plays the game by feeding clicks into OnCellClicked.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RektTransform;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Levels.Minigames.Work
{
	[RequireComponent(typeof(CanvasGroup))]
	public class WorkMinigame : AbstractMonoBehaviour
	{
		// Constants
		private const int COLUMN_COUNT = 3;
		private const int ROW_COUNT = 3;

		// Enums
		public enum State
		{
			Init,
			Interactive,
			Animating,
			Complete
		}

		// Delegates/Events
		public event System.Action OnSelectionSolved;
        public event System.Action OnInteractionEvent;

        // Editor Values
        [SerializeField] private bool _autocomplete = false;

        // Serialized Values
        [Header("UI Elements"), SerializeField] private RectTransform _maskPanel = null;
		[SerializeField] private WorkMinigameCell _templateCell = null;
        [Header("Audio"), SerializeField] private FMODUnity.StudioEventEmitter _sfxSelect = null;
		[SerializeField] private FMODUnity.StudioEventEmitter _sfxCorrect = null;
		[SerializeField] private FMODUnity.StudioEventEmitter _sfxIncorrect = null;

		// Component Cache
		private CanvasGroup _canvasGroup = null;

		// Data
		private State _state = State.Init;

		private List<WorkMinigameCell> _cells = null;
		private List<WorkMinigameCell> _selectedCells = null;

        /// Properties
        public State CurrentState
        {
            get { return _state; }
            // Complete latches: once reached, every later assignment, including the Interactive
            // set at the end of a solve, is ignored.
            private set { if(_state != State.Complete) _state = value; }
        }

        /// Lifecycle
        protected override void Awake()
		{
            base.Awake();

			_canvasGroup = GetComponent<CanvasGroup>();
			if(_canvasGroup == null)
				_canvasGroup = gameObject.AddComponent<CanvasGroup>();

			_selectedCells = new List<WorkMinigameCell>();

			// The template is active only while it is being cloned, so the clones start active,
			// and it is hidden again afterwards.
			_templateCell.gameObject.SetActive(true);

			_cells = new List<WorkMinigameCell>();
			// Each cell takes a third of the mask panel in each direction: a 300 by 300 panel
			// gives 100 by 100 cells at offsets 0, 100 and 200.
			Vector2 workingSize = new Vector2(_maskPanel.GetWidth() / COLUMN_COUNT, _maskPanel.GetHeight() / ROW_COUNT);
			for(int row = 0; row < ROW_COUNT; ++row)
			{
				for(int column = 0; column < COLUMN_COUNT; ++column)
				{
					WorkMinigameCell cell = Instantiate<WorkMinigameCell>(_templateCell, _templateCell.transform.parent, true);
					Vector2 workingPos = new Vector2(workingSize.x * column, workingSize.y * row);
					cell.Init(this, workingSize, workingPos, MathUtils.IndexFrom2D(column, row, COLUMN_COUNT));
					cell.OnClickEvent += OnCellClicked;
					_cells.Add(cell);
				}
			}
			_templateCell.gameObject.SetActive(false);

			if(_autocomplete)
			{
				_canvasGroup.interactable = false;
				_canvasGroup.blocksRaycasts = false;
			}
		}

		public void StartGame()
		{
			SetupCells();
			CurrentState = State.Interactive;
		}
		public void CompleteGame()
		{
			CurrentState = State.Complete;
			StartCoroutine(coroutine_Complete());
		}

		private void SetupCells()
		{
			// Nine cells give Ceil(9 / 2) = 5 values, doubled to 10 answers, but only the first 9
			// are dealt, so one value ends up in a single cell each round.
			int pairSplicingCount = (int)Mathf.Ceil((COLUMN_COUNT * ROW_COUNT) / 2f);
			float[] pairs = new float[pairSplicingCount];

			for(int i = 0; i < pairSplicingCount; ++i)
			{
				// The integer Random.Range excludes its maximum, so this yields 1 or 2; the first
				// three slots are then forced to types 1, 2 and 3, so every round has one value
				// from each range (1–8, 10–98, 100–198).
				int type = Random.Range(1, 3);
				if(i == 0) type = 1;
				if(i == 1) type = 2;
				if(i == 2) type = 3;

				switch(type)
				{
					default: pairs[i] = Random.Range(1, 9); break;
					case 2: pairs[i] = Random.Range(10, 99); break;
					case 3: pairs[i] = Random.Range(100, 199); break;
				}
			}

			List<float> answers = new List<float>();
			foreach(float answer in pairs)
			{
				answers.Add(answer);
				answers.Add(answer);
			}
			// After SortRandom the answers are dealt to the cells in list order, and the tenth
			// answer is left over.
			answers.SortRandom();

			for(int i = 0; i < _cells.Count; ++i)
			{
				_cells[i].Setup(answers[i]);
			}

			if(_autocomplete)
				StartCoroutine(coroutine_Autocomplete());
		}

		public bool IsCellSelected(WorkMinigameCell cell)
		{
			return _selectedCells.Contains(cell);
		}

        private void OnCellClicked(WorkMinigameCell cell)
		{
            if (OnInteractionEvent != null)
                OnInteractionEvent();

			// Clicking a cell that is already selected deselects it, with no match check.
			if(_selectedCells.Contains(cell))
			{
				_selectedCells.Remove(cell);

				HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
				return;
			}
			
			_selectedCells.Add(cell);
			if(_selectedCells.Count >= 2)
			{
				// Only the first two selections are compared; the list is emptied by the solve or
				// clear coroutine after its delay.
				bool isSame = Mathf.Abs(_selectedCells[0].Value) == Mathf.Abs(_selectedCells[1].Value);
				if(isSame)
				{
					_sfxCorrect.Play();

					HapticFeedback.Trigger(HapticFeedbackPattern.NotificationSuccess);
					StartCoroutine(coroutine_SolveSelection());
				}
				else
				{
					_sfxIncorrect.Play();

					HapticFeedback.Trigger(HapticFeedbackPattern.NotificationFailure);
					StartCoroutine(coroutine_ClearSelection());
				}
			}
			else
			{
				HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);

				_sfxSelect.Play();
			}
		}

		private int GetRemainingCount()
		{
			int count = 0;
			foreach(WorkMinigameCell cell in _cells)
			{
				if(!cell.IsSolved)
					++count;
			}
			return count;
		}

		private IEnumerator coroutine_Complete()
		{
			// After a short pause every cell still unsolved is solved, so the grid ends fully
			// greyed.
			yield return WaitForSeconds(0.5f);

			foreach(WorkMinigameCell cell in _cells)
			{
				if(!cell.IsSolved)
				{
					cell.Solve();
				}
			}
		}

		private IEnumerator coroutine_SolveSelection()
		{
            if (OnSelectionSolved != null)
				OnSelectionSolved();

			// Animating blocks new presses, because cells accept a press only in the Interactive
			// state.
			CurrentState = State.Animating;

			foreach(WorkMinigameCell cell in _selectedCells)
				cell.Solve();

			yield return WaitForSeconds(0.2f);

			_selectedCells.Clear();

			// A new grid is dealt when fewer than two cells are unsolved: after four pairs of nine
			// are solved, one remains, so a fresh round begins.
			if(_state != State.Complete && GetRemainingCount() < 2)
			{
				yield return WaitForSeconds(0.5f);
				SetupCells();
				yield return WaitForSeconds(1f);
			}

			CurrentState = State.Interactive;
		}
		private IEnumerator coroutine_ClearSelection()
		{
			CurrentState = State.Animating;

			foreach(WorkMinigameCell cell in _selectedCells)
				cell.Incorrect();

			yield return WaitForSeconds(0.3f);

			_selectedCells.Clear();

			CurrentState = State.Interactive;
		}

		private IEnumerator coroutine_Autocomplete()
		{
			List<WorkMinigameCell> allChoices = new List<WorkMinigameCell>(_cells);

			yield return WaitForSeconds(1f);

			// Only cells whose value appears at least twice are kept, so a cell holding the
			// unpaired value is never chosen.
			var choices = allChoices
				.GroupBy(i => i.Value) // Groups equal values together
				.Where(group => group.Count() > 1) // Only selects equal pairs
				.SelectMany(group => group).ToList(); // Expands it

			while(choices.Count > 1)
			{
				WorkMinigameCell first = choices.PickRandom();
				WorkMinigameCell second = first;
				// second becomes the last other cell sharing first's value; if none exists it
				// stays equal to first, and the two clicks select and then deselect that cell
				// without removing anything.
				for(int i = 0; i < choices.Count; ++i)
				{
					if(choices[i] == first)
						continue;
					if(choices[i].Value == first.Value)
						second = choices[i];
				}

				// These clicks go straight to OnCellClicked and skip the cells' Interactive check.
				OnCellClicked(first);

				yield return WaitForSeconds(Random.Range(0.1f, 0.2f));

				OnCellClicked(second);

				if(first != second && first.Value == second.Value)
				{
					if(choices.Contains(first))
						choices.Remove(first);
					if(choices.Contains(second))
						choices.Remove(second);
				}

				yield return WaitForSeconds(Random.Range(0.3f, 0.5f));
			}
		}
	}
}
