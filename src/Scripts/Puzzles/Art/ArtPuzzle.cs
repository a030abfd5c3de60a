/*
 * Runs a collage puzzle: pieces taken from colour swatches are placed on a paper region, and each
 * piece draws with its own two-colour material. Start builds the piece containers, colours the
 * swatches from a generated palette and hides the swatches and next button. OnPuzzleStart then
 * drops the swatches in. Add and remove events count placed pieces, enabling the next button at
 * REQUIRED_PIECES_COUNT and disabling it below that. The reroll button recolours every swatch, and
 * the next button ends the puzzle and reports analytics.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

namespace Puzzles.Art
{
	public class ArtPuzzle : AbstractPuzzle
	{
		// Private properties

		private const int REQUIRED_PIECES_COUNT = 6;
		private const float REROLL_BUTTON_SCALE = 0.7929952f;
		/// <summary>
		/// Shader colour properties set on every piece material: _Base0 receives the swatch's
		/// background colour and _Base1 its primary colour.
		/// </summary>
		private const string COLOR_0_PROPERTY = "_Base0";
		private const string COLOR_1_PROPERTY = "_Base1";

		[SerializeField] private ArtPuzzleSwatch[] _swatches = null;
		[SerializeField] private RectTransform _collageRegion = null;
		[SerializeField] private NavButton _nextButton = null;
		[SerializeField] private UISimpleButton _rerollButton = null;
		[SerializeField] private Transform _rerollButtonParent = null;
		[SerializeField] private Transform _background = null;
		[SerializeField] private Transform _frontMask = null;

		[SerializeField] private bool _mirroring = false;
		[SerializeField] private Collider2D _collider = null;

		[SerializeField, Hide("_mirroring")] private Transform _leftMask = null;
		[SerializeField, Hide("_mirroring")] private Transform _rightMask = null;

		[Header("Audio")]
		[SerializeField] private FMODUnity.StudioEventEmitter _paletteChangeSfx = null;
		[SerializeField] private FMODUnity.StudioEventEmitter _paperPrepareSfx = null;
		[SerializeField] private FMODUnity.StudioEventEmitter _pickUpSfx = null;
		[SerializeField] private FMODUnity.StudioEventEmitter _putDownSfx = null;

		/// <summary>
		/// Number of pieces currently placed, raised only for a piece not yet marked placed and
		/// lowered only for one that was.
		/// </summary>
		private int _piecesInUse = 0;
		private int _colourChangeCount = 0;
		/// <summary>
		/// Lets the button be pumped or greyed only when the count crosses the threshold, not on
		/// every change.
		/// </summary>
		private bool _canComplete;
		private bool _didRotate;
		private float _startTime;

		/// <summary>
		/// Rest scale of the next button; every pump tweens back to it rather than to a scale left
		/// mid-tween.
		/// </summary>
		private Vector3 _startScale;

        private IEnumerator _scaleCoroutine;
        private IEnumerator _pieceScaleCoroutine;

		private Transform _pieceContainer;
		private Transform _dragPieceContainer;

		/// <summary>
		/// One material per piece, copied from its swatch template on first colouring and shared by
		/// the piece and its mirror.
		/// </summary>
		private Dictionary<ArtPuzzlePiece, Material> _materials;

		private bool _hasRerollButton { get { return _rerollButton != null && _rerollButton.gameObject.activeInHierarchy; } }

		public bool Mirroring => _mirroring;

        public float ScaleOffset { get; private set; }

		public Transform PieceContainer => _pieceContainer;
		public Transform PieceContainerLeft { get; private set; }
		public Transform PieceContainerRight { get; private set; }

		public Transform DraggingPieceContainer => _dragPieceContainer;
		public Transform DraggingPieceContainerLeft { get; private set; }
		public Transform DraggingPieceContainerRight { get; private set; }

		public RectTransform Region => _collageRegion;
		public Collider2D Collider => _collider;

		protected override void Start()
		{
			base.Start();

			// Set up the container for completed pieces.

			_pieceContainer = new GameObject("[PIECE CONTAINER]").transform;
			// Placed pieces live under the background. Dragged pieces live under a separate
			// container given the front mask's sibling index, which moves the mask directly after
			// it.
			_pieceContainer.SetParent(_background, false);

			_dragPieceContainer = new GameObject("[DRAG PIECE CONTAINER]").transform;
			_dragPieceContainer.SetParent(this.transform, false);
			_dragPieceContainer.SetSiblingIndex(_frontMask.GetSiblingIndex());

			// Randomise swatch order to apply different colours in a random order.

			_swatches.SortRandom();

			// Generate the colours we're going to use for this puzzle's swatches.
            // Since each swatch uses two colors, we need twice as many colors total.

			List<Color> colors = ColorPaletteGenerator.GenerateColors(_swatches.Length * 2);
			// Filled by SetColors and read by UpdateTexture, so a piece must be coloured before
			// its texture is updated.
			_materials = new Dictionary<ArtPuzzlePiece, Material>();

			int colourIndex = 0;
			bool shouldSetBackgroundColor = true;

            // Apply colours to each swatch.

			for (int j = 0; j < _swatches.Length; j++)
			{
				// Colours are taken in a two-then-one pattern. Swatch 0 gets background c0 and
				// primary c1, swatch 1 gets c2 for both, and swatch 2 gets c3 and c4, so twice the
				// swatch count is enough.
				Color background = colors[colourIndex];
				Color primary = background;

				if (shouldSetBackgroundColor)
				{
					colourIndex++;
					primary = colors[colourIndex];
				}

				colourIndex++;
				shouldSetBackgroundColor = !shouldSetBackgroundColor;

				ArtPuzzleSwatch swatch = _swatches[j];

				swatch.Setup(this, _mirroring);
				swatch.OnPieceAddedEvent += OnPieceAdded;
                swatch.OnPieceRemovedEvent += OnPieceRemoved;
                swatch.OnPiecePickedUpEvent += OnPiecePickedUp;

				SetColors(j, background, primary);

				foreach (ArtPuzzlePiece piece in swatch.Pieces)
				{
					UpdateTexture(piece);
				}
			}

            // Set up events for the reroll button.
			if (_hasRerollButton)
			{
				// The reroll button starts non-interactive and instantly transparent;
				// coroutine_PuzzleStart enables it and fades it in.
				_rerollButton.OnClickEvent += RerollColors;
				_rerollButton.IsInteractive = false;

				if (_hasRerollButton)
				{
					_rerollButton.GetComponent<Image>().CrossFadeAlpha(0f, 0f, false);
				}
			}

            // Set up events for the next button.
			_nextButton.OnClickEvent += SavePicture;
			_nextButton.SetStateImmediate(NavButtonState.Hidden);

            // Hide all swatches at the beginning of the puzzle.
			for (int i = 0; i < _swatches.Length; i++)
			{
				_swatches[i].gameObject.SetActive(false);
			}

            // Set up scaling coroutine parameters for the "next" button.
			_startScale = _nextButton.transform.localScale;

            // Mirroring allows the player to place a piece on one side of the paper and automatically
            // sets a copy of the piece on the opposite side of the paper.

			if (_mirroring)
			{
                // Makes four copies of the side masks: a left and a right under the placed-piece
                // container, and a left and a right under the drag container. Each copy is moved
                // to the original mask's world position after parenting, and the originals are
                // then deactivated.
                PieceContainerLeft = Instantiate(_leftMask).transform;
				PieceContainerLeft.name = "[LEFT MASK]";
				PieceContainerLeft.transform.SetParent(_pieceContainer, false);
				PieceContainerLeft.transform.position = _leftMask.position;

				PieceContainerRight = Instantiate(_rightMask).transform;
				PieceContainerRight.name = "[RIGHT MASK]";
				PieceContainerRight.transform.SetParent(_pieceContainer, false);
				PieceContainerRight.transform.position = _rightMask.position;

				DraggingPieceContainerLeft = Instantiate(_leftMask).transform;
				DraggingPieceContainerLeft.name = "[LEFT MASK]";
				DraggingPieceContainerLeft.transform.SetParent(_dragPieceContainer, false);
				DraggingPieceContainerLeft.transform.position = _leftMask.position;

				DraggingPieceContainerRight = Instantiate(_rightMask).transform;
				DraggingPieceContainerRight.name = "[RIGHT MASK]";
				DraggingPieceContainerRight.transform.SetParent(_dragPieceContainer, false);
				DraggingPieceContainerRight.transform.position = _rightMask.position;

				_leftMask.gameObject.SetActive(false);
				_rightMask.gameObject.SetActive(false);
			}

			ScaleOffset = 1.0f;
		}

		protected override void Update()
		{
			base.Update();
		}

        // Private methods

		private void OnPiecePickedUp(ArtPuzzlePiece piece)
		{
			_pickUpSfx.Play();
			UpdateTexture(piece);
		}

		private void OnPieceRemoved(ArtPuzzlePiece piece)
		{
			// Only a piece that was placed lowers the count; dropping from 6 to 5 while
			// completable disables the next button.
			if (piece.IsPlaced)
			{
				_piecesInUse--;

				if (_canComplete && _piecesInUse < REQUIRED_PIECES_COUNT)
				{
					_canComplete = false;
					GreyOutButton();
				}
			}

			_putDownSfx.Play();
			UpdateTexture(piece);
		}

		private void OnPieceAdded(ArtPuzzlePiece piece)
		{
			// Only a piece not yet placed raises the count. The sixth one, taking the count from 5
			// to 6, makes the puzzle completable and pops the button into view.
			if (!piece.IsPlaced)
			{
				_piecesInUse++;
				if (!_canComplete && _piecesInUse >= REQUIRED_PIECES_COUNT)
				{
					_canComplete = true;

					PumpButton();
				}
			}

			_putDownSfx.Play();
			UpdateTexture(piece);
		}

		/// <summary>
		/// Repeats Start's colour assignment on a fresh shuffle and palette without recreating
		/// materials, then counts the reroll for analytics. It also restarts a pulse of ScaleOffset
		/// from 1.3 back to 1.
		/// </summary>
		private void RerollColors()
		{
			_swatches.SortRandom();

			List<Color> colors = ColorPaletteGenerator.GenerateColors(_swatches.Length * 2);

			int colourIndex = 0;
			bool shouldSetBackgroundColor = true;

			for (int j = 0; j < _swatches.Length; j++)
			{
				Color background = colors[colourIndex];
				Color primary = background;
				if (shouldSetBackgroundColor)
				{
					colourIndex++;
					primary = colors[colourIndex];
				}
				colourIndex++;
				shouldSetBackgroundColor = !shouldSetBackgroundColor;

				ArtPuzzleSwatch swatch = _swatches[j];

				SetColors(j, background, primary);
			}

			_paletteChangeSfx.Play();

			_colourChangeCount++;

			if(_pieceScaleCoroutine != null)
			{
				StopCoroutine(_pieceScaleCoroutine);
			}

			_pieceScaleCoroutine = Easing.tweenValue_cr(1.3f, 1f, 0.5f, Easing.Type.BackOut, (value) => { ScaleOffset = value; });
			StartCoroutine(_pieceScaleCoroutine);
		}

		/// <summary>
		/// The first call for a piece copies its swatch's template material; later calls only
		/// recolour that copy, so rerolls keep the same material instances.
		/// </summary>
		private void SetColors(int swatch, Color primary, Color secondary)
		{
			foreach (ArtPuzzlePiece piece in _swatches[swatch].Pieces)
			{
				if (!_materials.ContainsKey(piece))
				{
					_materials.Add(piece, new Material(_swatches[swatch].PieceTemplate.Material));
				}

				Material mat = _materials[piece];
				mat.SetColor(COLOR_0_PROPERTY, primary);
				mat.SetColor(COLOR_1_PROPERTY, secondary);

				UpdateTexture(piece);
			}
		}

		/// <summary>
		/// Points the piece, and its mirror if it has one, at the stored material, then copies both
		/// colours onto the materials used for rendering.
		/// </summary>
		private void UpdateTexture(ArtPuzzlePiece piece)
		{
			Debug.Log("Updating texture " + piece.name, piece);

			piece.Material = _materials[piece];

			piece.MaterialForRendering.SetColor(COLOR_0_PROPERTY, piece.Material.GetColor(COLOR_0_PROPERTY));
			piece.MaterialForRendering.SetColor(COLOR_1_PROPERTY, piece.Material.GetColor(COLOR_1_PROPERTY));

			if (piece.HasMirrorPiece)
			{
				piece.MirrorPieceMaterial = _materials[piece];
				piece.MirrorPieceMaterialForRendering.SetColor(COLOR_0_PROPERTY, piece.Material.GetColor(COLOR_0_PROPERTY));
				piece.MirrorPieceMaterialForRendering.SetColor(COLOR_1_PROPERTY, piece.Material.GetColor(COLOR_1_PROPERTY));
			}
		}

		/// <summary>
		/// Ends the puzzle from the next button. It marks the puzzle solved, hides the swatches and
		/// the button, fades the reroll button over one second and reports elapsed time, pieces
		/// placed and reroll count.
		/// </summary>
		private void SavePicture()
		{
			// Hide swatches.
			_isSolved = true;
			foreach (ArtPuzzleSwatch swatch in _swatches)
			{
				swatch.Hide();
			}

			// Hide next button.
			_nextButton.SetState(NavButtonState.Hidden);

			// Fade reroll button.
			if (_hasRerollButton)
			{
				_rerollButton.GetComponent<Image>().CrossFadeAlpha(0f, 1f, false);
			}

			// Elapsed time runs from OnPuzzleStart: started at 12 s and saved at 47 s gives 35.
			AnalyticsManager.OnMemoriesArtPuzzleComplete(Name, Time.time - _startTime, _piecesInUse, _colourChangeCount);
		}

        protected override void OnPuzzleStart()
        {
            base.OnPuzzleStart();

            StartCoroutine(coroutine_PuzzleStart());

			_startTime = Time.time;
		}

		private void StopScale()
		{
			if (_scaleCoroutine != null)
			{
				StopCoroutine(_scaleCoroutine);
			}

			_scaleCoroutine = null;
		}

		private void PumpButton()
        {
			StopScale();
			// Pops from 85% of the rest scale back to it over 1.1 seconds. The button is made
			// visible immediately so the pop is seen.
			_scaleCoroutine = Easing.tweenScale_cr(_nextButton.transform, _startScale * 0.85f, _startScale, 1.1f, Easing.Type.ElasticOut);
			StartCoroutine(_scaleCoroutine);

			_nextButton.SetStateImmediate(NavButtonState.Visible);
        }

        private void GreyOutButton()
        {
			_nextButton.SetState(NavButtonState.Disabled);
		}

		/// <summary>
		/// Swatches appear one every 0.05 seconds in a fresh shuffled order, each sliding up 1024
		/// units over 0.5 seconds. The slides are not awaited, so they overlap.
		/// </summary>
		private IEnumerator coroutine_PuzzleStart()
		{
			_paperPrepareSfx.Play();
			_swatches.SortRandom();

            for (int i = 0; i < _swatches.Length; i++)
            {
                ArtPuzzleSwatch swatch = _swatches[i];

                swatch.gameObject.SetActive(true);
                Easing.TweenLocalPosition(swatch.transform, swatch.transform.localPosition + Vector3.down * 1024.0f, swatch.transform.localPosition, 0.5f, Easing.Type.QuadOut);

                yield return new WaitForSeconds(0.05f);
            }

			GreyOutButton();

			if (_hasRerollButton)
			{
				_rerollButton.IsInteractive = true;

				_rerollButton.GetComponent<Image>().CrossFadeAlpha(1f, 1f, false);
				_rerollButtonParent.localScale = _nextButton.transform.localScale * REROLL_BUTTON_SCALE;
			}
		}
	}
}
