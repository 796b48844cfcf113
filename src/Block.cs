/*
 * Drives one puzzle cell: mouse input sets its state, and each change reruns a whole-level pass
 * over the static list of live blocks. In that pass each numbered block floods outward through
 * neighbors whose state matches its own and whose facing sticks are both active, counting the
 * non-transparent cells it reaches. Chain cells branch, other cells only go straight, and
 * transparent cells pass the flood on without being counted. The walked directions are cached so
 * the stick pass can color links, then every flood mark is cleared and the level controller checks
 * for a win. Editor setters such as SetType, SetNumber and the toggles rebuild the cell and its
 * BlockBody visuals.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class Block : MonoBehaviour
{
    /// <summary>
    /// Holds every block that has run Awake in play mode; UpdateField walks this list, so a block
    /// missing from it is neither counted nor restyled.
    /// </summary>
    public static List<Block> levelBlocks = new List<Block>();
    public BlockBody blockBody;
    /// <summary>
    /// Indexed by direction 0 to 3, where getReverseDirection pairs 0 with 2 and 1 with 3 as facing
    /// sides; null means no cell on that side.
    /// </summary>
    public Block[] neighborBlocks = new Block[4];
    public TextMesh currentNumberLabel;
    public TextMesh numberLabel;
    /// <summary>
    /// Stick i faces neighborBlocks[i]; Rotate shifts this list so each index stays tied to its
    /// direction.
    /// </summary>
    public List<Stick> sticks = new List<Stick>();
    /// <summary>
    /// While true, releasing the mouse over a block does not click it.
    /// </summary>
    public static bool blocked = false;
    private int _currentNumber;
    /// <summary>
    /// Set on the first click; any later click also raises the level's error flag, and the State
    /// setter plays its appear animation only once this is set.
    /// </summary>
    private bool clicked;

    [Header("Properties")]
    public bool predefined;
    public bool rotate;
    public bool withNumber;
    public bool chain;
    public bool visible;
    public bool transparent;
    public bool turnedOn;

    public int Number;
    public int _state;

    private Animator m_Animator;
    private static Material stickMaterial;
    /// <summary>
    /// Shared by all blocks: the instance id of the block last hovered with a button held, so a
    /// release clicks only the block the press ended on.
    /// </summary>
    private static int mouseDownBlockId;
    private bool inPreviewState;
    private int prePreviewState;

    /// <summary>
    /// Directions this block has already pushed the current flood through; cleared after each
    /// numbered block's count so one flood cannot block the next.
    /// </summary>
    private List<int> directionsChecked = new List<int>();
    /// <summary>
    /// Holds the same directions, but keeps them across every numbered block's flood in one
    /// UpdateField so UpdateSticks can tell which links were walked.
    /// </summary>
    private List<int> cachedDirectionsChecked = new List<int>();

    /// <summary>
    /// Cells newly counted by this block's latest UpdateNumber; they are replayed as highlights
    /// when the count changes.
    /// </summary>
    private List<Block> blocksToHighlight;

    public int CurrentNumber {
        get {
            return _currentNumber;
        }
        set {
            // A count above the target, e.g. a fourth linked cell on a block needing 3, raises the
            // level error but is still stored and shown.
            if (value > Number) {
                TriggerError();
            }
            
            _currentNumber = value;
            currentNumberLabel.text = _currentNumber.ToString();
        }
    }
    public int State {
        get {
            return _state;
        }
        set {
            // Rebuilds the body as a filled base for any value, so Click clears to state 0 through
            // _state and Dot instead of this setter.
            _state = value;
            blockBody.SetBase(_state == 1, rotate, chain, withNumber);
            if (clicked) {
                Animator.Play("BigAppear");
            }
        }
    }

    /// <summary>
    /// Fetched lazily and re-enabled on every read, because the preview turns the animator off and
    /// the next Play must still run.
    /// </summary>
    public Animator Animator {
        get {
            if (m_Animator == null) {
                m_Animator = GetComponent<Animator>();
            }
            if (!m_Animator.enabled) {
                m_Animator.enabled = true;
            }
            return m_Animator;
        }
        set {
            m_Animator = value;
        }
    }

    /// <summary>
    /// Copies the editable flags from a template block and rebuilds the visuals. A transparent
    /// template clears the flag and toggles it back on so the transparent body is shown, and that
    /// path returns before any number is applied. Otherwise states 1 and 2 go through the State
    /// setter, and any other state shows the dot.
    /// </summary>
    public void SetupProperties(Block _block) {
        predefined = _block.predefined;
        rotate = _block.rotate;
        withNumber = _block.withNumber;
        chain = _block.chain;
        visible = _block.visible;
        transparent = _block.transparent;
        turnedOn = _block.turnedOn;

        if (transparent) {
            transparent = false;
            SwitchTransparentType();
            return;
        } else if (_block.State == 1 || _block.State == 2) {
            State = _block.State;
        } else {
            blockBody.Dot(rotate, chain);
        }

        if (withNumber) {
            SetNumber(_block.Number);
        }
    }

    /// <summary>
    /// Runs only in play mode, since the class also executes in the editor; sticks start gray,
    /// cells not turned on are hidden, and the block joins levelBlocks for later field passes.
    /// </summary>
    void Awake() {
        if (Application.isPlaying) {
            foreach (var stick in sticks) {
                stick.body.sprite = SettingsManager.settings.baseStick;
                stick.body.color = SettingsManager.settings.grayColor;
            }
            
            if (turnedOn) {
                StartAnimation();
                EnableSticks();

                foreach (var stick in sticks) {
                    if (stick.body.gameObject.activeSelf) {
                        stick.animator.enabled = true;
                    }
                }
            } else {
                gameObject.SetActive(false);
            }

            // The predefined marker shows only for fixed cells that carry no number.
            blockBody.predefined.enabled = predefined && !withNumber;

            Block.levelBlocks.Add(this);

            SetTextColots();
        }
    }

    private void SetTextColots() {
        currentNumberLabel.color = State == 1 ? SettingsManager.settings.lightColor : SettingsManager.settings.darkColor;
        numberLabel.color = State == 1 ? SettingsManager.settings.lightColor : SettingsManager.settings.darkColor;
    }

    private void StartAnimation() {
        Animator.enabled = true;
    }

    private void EnableSticks() {
        foreach (var stick in sticks) {
            if (stick.body.gameObject.activeSelf) {
                stick.animator.enabled = true;
            }
        }
    }

    void OnDestroy() {
        Block.levelBlocks.Remove(this);
    }

    void OnMouseOver() {
        if (LevelController.Instance.finished) {
            return;
        }

        // While a button is held the block records itself as the press target and, if it is
        // editable, shows a preview; on the release frame over that same target the matching click
        // fires.
        if (Input.GetMouseButton(0) || Input.GetMouseButton(1)) {
            mouseDownBlockId = GetInstanceID();
            
            if (withNumber || predefined || transparent) {
                return;
            }
            
            SetPreviewToPreviewState();
        } else if (mouseDownBlockId == GetInstanceID() && !blocked) {
            if (Input.GetMouseButtonUp(0)) {
                LeftClick();
            }
            if (Input.GetMouseButtonUp(1)) {
                RightClick();
            }
        }
    }

    /// <summary>
    /// The left button previews state 2 and the right button previews 1. If the cell already has
    /// that state, the preview shows the dot, matching Click's toggle back to 0. Sprites and sticks
    /// drop to half alpha, and the inPreviewState guard keeps the halving from repeating every
    /// frame.
    /// </summary>
    private void SetPreviewToPreviewState() {
        if (inPreviewState) return;

        Animator.enabled = false;
        inPreviewState = true;

        int stateToClick = Input.GetMouseButton(0) ? 2 : 1;
        prePreviewState = State;

        if (State == stateToClick) {
            blockBody.Dot(rotate, chain);
        } else {
            blockBody.SetBase(stateToClick == 1, rotate, chain, withNumber);
        }

        blockBody.SetSpritesAlpha(0.5f);

        SetSticksAlpha(0.5f);
    }

    void OnMouseExit() {
        ResetFromPreviewState();
    }

    /// <summary>
    /// Ends a preview by rebuilding the body from the state saved before it, then replays the hover
    /// highlight.
    /// </summary>
    private void ResetFromPreviewState() {
        if (inPreviewState) {
            inPreviewState = false;

            // Multiplying by 2 undoes the earlier 0.5, e.g. alpha 1 becomes 0.5 and then 1 again;
            // the inPreviewState check keeps this to once per preview.
            blockBody.SetSpritesAlpha(2f);

            SetSticksAlpha(2f);

            if (prePreviewState == 0) {
                blockBody.Dot(rotate, chain);
            } else {
                blockBody.SetBase(prePreviewState == 1, rotate, chain, withNumber);
            }
            
        }
        OnMouseEnter();
    }

    private void SetSticksAlpha(float alpha) {
        for (int i = 0; i < sticks.Count; i++) {
            Color color = sticks[i].body.color;
            color.a *= alpha;
            sticks[i].body.color = color;
        }
    }

    /// <summary>
    /// Skipped once the level is finished; state 0 cells use the small highlight and the others use
    /// the big one.
    /// </summary>
    void OnMouseEnter() {
        if (LevelController.Instance.finished) {
            return;
        }

        Animator.Play(State == 0 ? "SmallHighlightWeak" : "BigHighlightWeak");
    }

    private void LeftClick() {
        Click(2);
    }

    private void RightClick() {
        Click(1);
    }

    /// <summary>
    /// Called by the cell's rotate control; turning changes which stick faces which neighbor, so
    /// the whole field is recounted.
    /// </summary>
    public void RotateClick() {
        if (!rotate) return;

        Rotate();
        UpdateField();
    }

    /// <summary>
    /// Numbered, fixed and transparent cells ignore clicks. Clicking the current state clears the
    /// cell to 0 and shows the dot, otherwise the cell takes the clicked state; either way the
    /// whole field is recounted.
    /// </summary>
    private void Click(int state) {
        if (withNumber || predefined || transparent) return;

        LogManager.Instance.TileClicked(gameObject.GetInstanceID().ToString("00000"));
        // Ends the preview first so its restore cannot overwrite the body built below.
        ResetFromPreviewState();
        if (clicked) {
            TriggerError();
        }
        clicked = true;

        if (State == state) {
            // Written to the field directly because the setter would build a filled base.
            _state = 0;
            blockBody.Dot(rotate, chain);
            Animator.Play("SmallAppear");
            SoundController.Instance.SmallTileClick();
        } else {
            SoundController.Instance.BigTileClick();
            State = state;
        }

        UpdateField();
    }

    /// <summary>
    /// Order matters: each numbered block counts with fresh visible and directionsChecked marks,
    /// while cachedDirectionsChecked builds up over all of them. Sticks are then styled from that
    /// cache, and only afterwards are all marks cleared before the win check.
    /// </summary>
    public static void UpdateField() {
        foreach (var block in levelBlocks) {
            if (block.withNumber) {
                block.UpdateNumber();
                // Reset after each count so the next numbered block can walk and count the same
                // cells again.
                foreach (var otherBlock in Block.levelBlocks) {
                    otherBlock.visible = false;
                    otherBlock.directionsChecked.Clear();
                }
            }
        }

        foreach (var block in levelBlocks) {
            block.UpdateSticks();
        }

        foreach (var block in levelBlocks) {
            block.directionsChecked.Clear();
            block.cachedDirectionsChecked.Clear();
            block.visible = false;
        }

        CheckWin();
    }

    private static void CheckWin() {
        LevelController.Instance.CheckWin();
    }

    private static void TriggerError() {
        // The level's first error is logged; later ones only keep the flag set.
        if (!LevelController.Instance.ErrorTriggered) {
            LogManager.Instance.LevelErrored();
        }
        LevelController.Instance.ErrorTriggered = true;
    }

    public void Close() {
        // A random delay of 0 to 0.15 seconds staggers the finish animation across blocks.
        Invoke("ActionFinish", Random.Range(0f, 0.15f));
    }

    public void ActionFinish() {
        Animator.Play("HighlightFinish");
    }

    /// <summary>
    /// Recounts from zero by flooding outward from this block; marking itself visible keeps the
    /// flood from counting it. SetNumber leaves _currentNumber at -1, so the first recount always
    /// differs and updates the labels.
    /// </summary>
    public void UpdateNumber() {
        visible = true;

        int prevNumber = CurrentNumber;
        CurrentNumber = 0;

        blocksToHighlight = new List<Block>();

        for (int i = 0; i < neighborBlocks.Length; i++) {
            if (IsBlockLinked(this, i)) {
                CountBlockAsLinked(this, i);
            }
        }

        // Highlights and logging happen only when the count changed, e.g. from 2 to 3. The logged
        // value is what remains, Number minus the count. Reaching the target moves and shrinks the
        // current label and hides the target label.
        if (prevNumber != CurrentNumber) {
            for (int i = 0; i < blocksToHighlight.Count; i++) {
                blocksToHighlight[i].Animator.Play("BigHighlightWeak");
            }
            LogManager.Instance.TileNumberUpdated(gameObject.GetInstanceID().ToString(), (Number - CurrentNumber).ToString());
            if (CurrentNumber == Number) {
                currentNumberLabel.transform.localPosition = new Vector3(3f, -2f, -3f);
                currentNumberLabel.characterSize = 0.9f;
                numberLabel.gameObject.SetActive(false);
                Animator.Play("BigHighlightStrong");
            } else {
                currentNumberLabel.transform.localPosition = new Vector3(3f, 10f, -3f);
                currentNumberLabel.characterSize = 0.8f;
                numberLabel.gameObject.SetActive(true);
                Animator.Play("BigHighlightWeak");
            }
        }
    }

    /// <summary>
    /// Shifting twice moves each stick two slots, so with four sticks secondShift[i] is the
    /// neighbor's stick (i+2)%4, the one facing back; for direction 1, this block's stick 1 and the
    /// neighbor's stick 3 must both be active.
    /// </summary>
    public bool IsStickLinkedTo(Block to, int stickIndex) {
        var firstShift = ShiftArray(to.sticks);
        var secondShift = ShiftArray(firstShift);
        return this.sticks[stickIndex].body.gameObject.activeSelf && secondShift[stickIndex].body.gameObject.activeSelf;
    }

    private int getReverseDirection(int direction) {
        return direction == 0 ? 2 : direction == 1 ? 3 : direction == 2 ? 0 : 1;
    }

    /// <summary>
    /// Continues a flood that reached this cell moving in directionToCheck, and numbered cells stop
    /// it. Chain cells try every direction except the one pointing back, e.g. arriving in direction
    /// 1 they try 0, 1 and 2, while other cells only go on in direction 1. The straight check after
    /// the loop then finds direction 1 already marked.
    /// </summary>
    private void UpdateState(Block blockWithNumber, int directionToCheck) {
        if (withNumber) return;

        if (chain) {
            for (int i = 0; i < neighborBlocks.Length; i++) {
                if (i != getReverseDirection(directionToCheck) && IsBlockLinked(blockWithNumber, i)) {
                    CountBlockAsLinked(blockWithNumber, i);
                }
            }
        }
        if (IsBlockLinked(blockWithNumber, directionToCheck)) {
            CountBlockAsLinked(blockWithNumber, directionToCheck);
        }
    }

    /// <summary>
    /// Marks the direction and counts the neighbor for the numbered block only if it is neither
    /// transparent nor already counted. It then always marks the neighbor visible and continues the
    /// flood from it, so transparent cells relay without adding to the count.
    /// </summary>
    private void CountBlockAsLinked(Block blockWithNumber, int directionToCheck) {
        directionsChecked.Add(directionToCheck);
        cachedDirectionsChecked.Add(directionToCheck);
        if (!neighborBlocks[directionToCheck].transparent && !neighborBlocks[directionToCheck].visible) {
            blockWithNumber.blocksToHighlight.Add(neighborBlocks[directionToCheck]);
            blockWithNumber.CurrentNumber++;
        }
        neighborBlocks[directionToCheck].visible = true;
        neighborBlocks[directionToCheck].UpdateState(blockWithNumber, directionToCheck);
    }

    /// <summary>
    /// A neighbor links when it exists and has no number. It must match the numbered block's state,
    /// directly or, if transparent, through the cells behind it. This direction must also be
    /// unmarked here, and both facing sticks must be active.
    /// </summary>
    private bool IsBlockLinked(Block blockWithNumber, int index) {
        return
        neighborBlocks[index] != null &&
        !neighborBlocks[index].withNumber &&
        (neighborBlocks[index].State == blockWithNumber.State || IsNeighborTransparentAndLinked(index, blockWithNumber.State)) &&
        !directionsChecked.Contains(index) &&
        IsStickLinkedTo(neighborBlocks[index], index);
    }

    /// <summary>
    /// A stick lights when either side walked through it in the last pass. Two numbered cells never
    /// light their link. A transparent cell lights it only when the cells seen on both sides share
    /// a state, e.g. 2 and 2 give state 2, while 1 and 2 give gray; other cells use their own state
    /// when the neighbor matches it.
    /// </summary>
    private void UpdateSticks() {
        for (int i = 0; i < sticks.Count; i++) {
            if (neighborBlocks[i] == null)
                continue;

            var firstShift = ShiftArray(neighborBlocks[i].sticks);
            var secondShift = ShiftArray(firstShift);
            if (sticks[i].body.gameObject.activeInHierarchy) {
                if (cachedDirectionsChecked.Contains(i) || neighborBlocks[i].cachedDirectionsChecked.Contains(getReverseDirection(i))) {

                    if (withNumber && neighborBlocks[i].withNumber) {
                        UpdateStick(sticks[i], -1);
                    } else if (transparent) {
                        UpdateStick(sticks[i], GetStateThroughTransparent(i) == GetStateThroughTransparent(getReverseDirection(i)) ? GetStateThroughTransparent(i) : -1);
                    } else {
                        UpdateStick(sticks[i], State == neighborBlocks[i].State || IsNeighborTransparentAndLinked(i, State) ? State : -1);
                    }
                    
                } else {
                    UpdateStick(sticks[i], -1);
                }
            }
        }
    }

    private bool IsNeighborTransparentAndLinked(int i, int stateToCheck) {
        return neighborBlocks[i] != null ? neighborBlocks[i].transparent ? stateToCheck == GetStateThroughTransparent(i) : false : false;
    }

    /// <summary>
    /// Looks past a run of transparent cells in direction i and returns the state of the first
    /// other cell, or 0 if the run reaches the edge.
    /// </summary>
    private int GetStateThroughTransparent(int i) {
        Block tempBlock = neighborBlocks[i];

        while (tempBlock != null) {
            if (tempBlock.transparent) {
                tempBlock = tempBlock.neighborBlocks[i];
            } else {
                return tempBlock.State;
            }
        }

        return 0;
    }

    /// <summary>
    /// Any state other than 1 or 2, including -1, gives the gray base stick; the animation plays
    /// only when the sprite or color actually changes, so unchanged sticks do not replay it on
    /// every pass.
    /// </summary>
    private void UpdateStick(Stick stick, int state) {
        var targetSprite = SettingsManager.settings.baseStick;
        var targetColor = SettingsManager.settings.grayColor;
        if (state == 1) {
            targetColor = SettingsManager.settings.lightColor;
            targetSprite = SettingsManager.settings.stickState1;
        } else if (state == 2) {
            targetColor = SettingsManager.settings.lightColor;
            targetSprite = SettingsManager.settings.stickState2;
        }
        if (stick.body.sprite != targetSprite || stick.body.color != targetColor) {
            stick.body.color = targetColor;
            stick.body.sprite = targetSprite;
            stick.animator.Play("StickUpdate");
        }
    }

    /// <summary>
    /// Stick i moves to slot i+1 and the last moves to slot 0, so the stick that faced direction 0
    /// now faces direction 1, matching the -90 degree turn of the sticks' shared parent.
    /// </summary>
    void Rotate() {
        sticks = ShiftArray(sticks);
        sticks[0].body.transform.parent.Rotate(Vector3.forward, -90f);
    }

    /// <summary>
    /// Returns a new list with each item moved one index up and the last wrapped to 0, e.g.
    /// [a,b,c,d] becomes [d,a,b,c].
    /// </summary>
    private List<T> ShiftArray<T>(List<T> array) {
        T[] shiftedArray = new T[array.Count];
        for (var i = 0; i < array.Count; i++) {
            shiftedArray[(i + 1) % shiftedArray.Length] = array[i];
        }
        return shiftedArray.ToList();
    }

    /// <summary>
    /// Toggles one stick, but only toward an existing neighbor.
    /// </summary>
    public void SwitchDirection(int direction) {
        if (neighborBlocks[direction] == null) {
            return;
        }
        sticks[direction].body.gameObject.SetActive(!sticks[direction].body.gameObject.activeSelf);
    }

    public void SwitchAllDirections() {
        // Every stick takes the opposite of stick 0's current state, so mixed sticks all end up
        // alike.
        var targetValue = !sticks[0].body.gameObject.activeSelf;

        for (int i = 0; i < sticks.Count; i++) {
            sticks[i].body.gameObject.SetActive(targetValue);
        }
    }

    public void TurnOnAllActiveDirections() {
        var checkArray = new List<Block>();
        TurnOnActiveSticks(this, checkArray);
    }

    /// <summary>
    /// Depth-first walk over turned-on cells, with checkArray as the visited set so loops in the
    /// grid end. Each visited cell activates its sticks toward turned-on neighbors; null, visited
    /// or turned-off cells stop the walk.
    /// </summary>
    private void TurnOnActiveSticks(Block block, List<Block> checkArray) {
        if (checkArray.Contains(block) || block == null || !block.turnedOn) return;
        
        checkArray.Add(block);

        for (int i = 0; i < block.sticks.Count; i++) {
            if (block.neighborBlocks[i] != null && block.neighborBlocks[i].turnedOn) {
                block.sticks[i].body.gameObject.SetActive(true);
            }
        }

        for (int i = 0; i < block.neighborBlocks.Length; i++) {
            TurnOnActiveSticks(block.neighborBlocks[i], checkArray);
        }
    }

    private void SwitchAllSticks(bool value) {
        for (int i = 0; i < sticks.Count; i++) {
            sticks[i].body.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Clears every flag and hides the body, sticks and labels; Awake in play mode deactivates a
    /// cell left in this state.
    /// </summary>
    public void TurnOff() {
        rotate = false;
        chain = false;
        transparent = false;
        withNumber = false;
        predefined = false;
        turnedOn = false;

        blockBody.TurnOff();
        SwitchAllSticks(false);

        currentNumberLabel.gameObject.SetActive(false);
        numberLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Type codes: 0 gives the empty dot; 1 and 2 give fixed cells with state 2 and state 1; 3 and
    /// 4 toggle chain and rotate; 5 toggles transparency. Each call turns the cell on and clears
    /// transparency first, so type 5 always ends transparent.
    /// </summary>
    public void SetType(int type, bool updateSticks) {
        transparent = false;
        turnedOn = true;

        if (type == 0) {
            SetEmptyDot();
        } else if (type == 1) {
            SetSquare();
        } else if (type == 2) {
            SetCircle();
        } else if (type == 3) {
            SwitchChain();
        } else if (type == 4) {
            SwitchRotate();
        } else if (type == 5) {
            SwitchTransparentType();
        }

        if (updateSticks) {
            TurnOnAllActiveDirections();
        }
    }

    private void SetCircle () {
        blockBody.SetBase(true, rotate, chain, withNumber);
        predefined = true;
        _state = 1;
    }

    private void SetSquare () {
        blockBody.SetBase(false, rotate, chain, withNumber);
        predefined = true;
        _state = 2;
    }

    private void SetEmptyDot () {
        predefined = false;
        rotate = false;
        chain = false;
        withNumber = false;
        blockBody.Dot(chain, rotate);
        _state = 0;
    }

    /// <summary>
    /// Turning transparency off falls back to SetType with the stored state as the type code.
    /// </summary>
    private void SwitchTransparentType() {
        transparent = !transparent;

        if (transparent) {
            blockBody.Transparent();
        } else {
            SetType(_state, false);
        }
    }

    /// <summary>
    /// -1 removes the number. Otherwise both labels show, the text is dark on state 2 cells and
    /// light on the others, and _currentNumber stays -1 so the next recount registers a change.
    /// withNumber and predefined then follow whether the current label is shown.
    /// </summary>
    public void SetNumber(int number) {
        if (number == -1) {
            currentNumberLabel.gameObject.SetActive(false);
            numberLabel.gameObject.SetActive(false);
            _currentNumber = -1;
            Number = -1;
        } else {
            currentNumberLabel.gameObject.SetActive(true);
            numberLabel.gameObject.SetActive(true);
            currentNumberLabel.text = "0";
            numberLabel.text = number.ToString();

            var color = _state == 2 ? SettingsManager.settings.darkColor : SettingsManager.settings.lightColor;
            numberLabel.color = color;
            currentNumberLabel.color = color;
            _currentNumber = -1;
            Number = number;
        }
        withNumber = currentNumberLabel.gameObject.activeSelf;
        predefined = currentNumberLabel.gameObject.activeSelf;
        blockBody.SwitchWithNumber(withNumber);
    }

    public void SwitchChain() {
        chain = !chain;
        blockBody.SwitchChain(chain);
    }

    public void SwitchRotate() {
        rotate = !rotate;
        blockBody.SwitchRotate(rotate);
    }
}
