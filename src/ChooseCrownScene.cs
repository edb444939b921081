/*
 * Lets the player pick one crown category from the next move's crownsAvaliable list. openScene
 * loads the scene and calls init, which stores state, hooks the continue button, hides the
 * tutorial zone and lays out one checkbox per category. Start colors the scene by the wheel
 * category, then starts either the crown tutorial or the continue-arrow hint. Pressing continue
 * maps the checkbox group's checked index to a category and delivers it once, wrapped in a Result,
 * to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChooseCrownScene : GameScene
{
    public class Params
    {
        public TriviaGame game;
        public TriviaTutorial tutorial;
        public Callback callback;
    }
    public class Result
    {
        public Category crownCategory;
    }
    public delegate void Callback(Result result);

    ChooseCrownScene.Params _params;
    TriviaGame _game;
    TriviaNextMove _nextMove;

    public List<ButtonCheckbox> _checkboxes;
    public CheckboxGroup _checkboxGroup;
    public GGButton _continueButton;

    public List<CategorySprite> categorySprites;

    //tutorial
    [Header("Tutorial")]
    public GameObject tutorialChooseCrown;
    public Transform tutorialZone;

    List<Category> _crownsAvaliable;

    void init(ChooseCrownScene.Params scene_args)
    {
        _params = scene_args;
        _game = _params.game;
        _nextMove = _game.nextMove;
        _crownsAvaliable = _nextMove.crownsAvaliable;
        _continueButton.signalOnClick.AddListener(onContinueButtonClick);
        tutorialZone.gameObject.SetActive(false);
        initCrowns();
    }

    void Start()
    {
        applyCategoryColor();

        if (_params.tutorial.chooseCrownTutorial)
        {
            Tutorial_ChooseCrown.startTutorial(this, _params.tutorial);
        }
        else if (_params.tutorial.chooseCrownTutorialHighlightContinue)
        {
            createContinueArrows();
        }
    }

    public void createContinueArrows()
    {
        tutorialZone.gameObject.SetActive(true);
    }

    /// <summary>
    /// The checked index maps straight into _crownsAvaliable because initCrowns gives category i to
    /// checkbox i.
    /// </summary>
    Category choosenCategory
    {
        get
        {
            int id = _checkboxGroup.checkedButton;
            return _crownsAvaliable[id];
        }
    }

    /// <summary>
    /// The tutorial log entry is written before the callback is invoked.
    /// </summary>
    void onContinueButtonClick()
    {
        if (_params.tutorial.chooseCrownLogTutorial != null)
            Statistics2.logTutorialStart(_params.tutorial.chooseCrownLogTutorial);

        onCategoryChosen(choosenCategory);
    }

    bool callback_called = false;
    /// <summary>
    /// Runs the callback at most once; a null callback is skipped, but the guard is still set.
    /// </summary>
    void onCategoryChosen(Category category)
    {
        if (callback_called)
            return;
        callback_called = true;

        ChooseCrownScene.Result result = new ChooseCrownScene.Result();
        result.crownCategory = category;
        if (_params.callback != null)
            _params.callback(result);
    }

    /// <summary>
    /// Rows hold (top, bottom) relative anchors; columns hold (left, right). They are filled by
    /// initCrowns as reference positions.
    /// </summary>
    Vector2 row0_y;
    Vector2 row1_y;

    Vector2 col0_x;
    Vector2 col1_x;
    Vector2 col2_x;

    Vector2 getY(int widget_id)
    {
        UIWidget w = _checkboxes[widget_id].widget;
        return new Vector2(w.topAnchor.relative, w.bottomAnchor.relative);
    }

    Vector2 getX(int widget_id)
    {
        UIWidget w = _checkboxes[widget_id].widget;
        return new Vector2(w.leftAnchor.relative, w.rightAnchor.relative);
    }

    /// <summary>
    /// Writes the pair back as relative anchors with zero absolute offset, then ResetAnchors
    /// recomputes the widget from them. setX does the same for left and right.
    /// </summary>
    void setY(int widget_id, Vector2 vec)
    {
        UIWidget w = _checkboxes[widget_id].widget;
        w.topAnchor.Set(vec.x, 0f);
        w.bottomAnchor.Set(vec.y, 0f);
        w.ResetAnchors();
    }

    void setX(int widget_id, Vector2 vec)
    {
        UIWidget w = _checkboxes[widget_id].widget;
        w.leftAnchor.Set(vec.x, 0f);
        w.rightAnchor.Set(vec.y, 0f);
        w.ResetAnchors();
    }

    void initCrowns()
    {
        int size = _crownsAvaliable.Count;

        // Relayout happens only when there are fewer categories than checkboxes; the unused
        // checkboxes are hidden.
        if (size < _checkboxes.Count)
        {
            for (int i = _crownsAvaliable.Count; i < _checkboxes.Count; i++)
            {
                _checkboxes[i].gameObject.SetActive(false);
            }

            // Reference positions come from checkbox 0 (top row, left column), 4 (bottom row,
            // middle column) and 2 (right column). They are read before any setX or setY call
            // moves those checkboxes.
            int col0 = 0;
            int col1 = 4;
            int col2 = 2;

            row0_y = getY(col0);
            row1_y = getY(col1);
            col0_x = getX(col0);
            col1_x = getX(col1);
            col2_x = getX(col2);

            if (size == 5)
            {
                // Five items: checkboxes 3 and 4 move to the midpoints between adjacent columns,
                // centering two boxes under three. For example, col0_x=(0,0.3) and
                // col1_x=(0.35,0.65) give (0.175,0.475).
                setX(3, 0.5f * (col0_x + col1_x));
                setX(4, 0.5f * (col1_x + col2_x));
            }
            else if (size == 4)
            {
                // Four items form a 2x2 grid: checkboxes 0 and 2 take the left midpoint, 1 and 3
                // the right one, and checkbox 2 drops to the bottom row.
                setX(0, 0.5f * (col0_x + col1_x));
                setX(1, 0.5f * (col1_x + col2_x));
                setX(2, 0.5f * (col0_x + col1_x));
                setX(3, 0.5f * (col1_x + col2_x));

                setY(2, row1_y);
            }
            else if (size == 3)
            {
                // Three items: one row placed vertically halfway between the two reference rows.
                setY(0, 0.5f * (row0_y + row1_y));
                setY(1, 0.5f * (row0_y + row1_y));
                setY(2, 0.5f * (row0_y + row1_y));
            }
            else if (size == 2)
            {
                setY(0, 0.5f * (row0_y + row1_y));
                setY(1, 0.5f * (row0_y + row1_y));
                setX(0, 0.5f * (col0_x + col1_x));
                setX(1, 0.5f * (col1_x + col2_x));
            }
            else if (size == 1)
            {
                // One item sits centered vertically, in the middle column.
                setY(0, 0.5f * (row0_y + row1_y));
                setX(0, col1_x);
            }
        }

        // Each visible checkbox gets its category on both sprite and label. ResetAnchors is called
        // on them because their parent checkbox may just have been re-anchored.
        for (int i = 0; i < _crownsAvaliable.Count; i++)
        {
            ButtonCheckbox checkbox = _checkboxes[i];
            Category category = _crownsAvaliable[i];

            CategorySprite sprite = checkbox.GetComponentInChildren<CategorySprite>();
            CategoryLabel label = checkbox.GetComponentInChildren<CategoryLabel>();

            sprite.category = category;
            sprite._texture.ResetAnchors();

            label.category = category;
            label.label.uilabel.ResetAnchors();
        }
    }

    void applyCategoryColor()
    {
        // The scene's background sprites use the wheel category of the next move, not the crown
        // being chosen.
        Category cat = _nextMove.wheel;

        foreach (CategorySprite catSprite in categorySprites)
        {
            catSprite.category = cat;
        }
    }

    public static void openScene(ChooseCrownScene.Params scene_args)
    {
        openSceneAsync<ChooseCrownScene>("ChooseCrownScene", delegate(ChooseCrownScene scene) 
        {
            scene.init(scene_args);
        });
    }
}
