/*
 * Runs the box-picking screen. openScene loads the scene asynchronously and passes the params to
 * init. Start pairs each Box with its TriviaBox from the game's next move, then starts any
 * tutorials the params ask for. Only unopened boxes listen for clicks. The first click locks every
 * box, plays the opening animation, then shows a confirm pop-up whose play button hands the chosen
 * TriviaBox to the caller's callback once. While the scene is enabled, BoosterManager signals
 * trigger X-ray or crown animations on the closed boxes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoxScene : GameScene
{
    public class Params
    {
        public TriviaGame game;
        public Callback callback;
        public Category category;
        public TriviaTutorial tutorial;
    }
    public delegate void Callback(TriviaBox box);

    BoxScene.Params _params;
    TriviaGame _game;

    public List<Box> boxes;
    [NonSerialized]
    public SignalInt signalOnBoxClick = new SignalInt();

    public List<CategorySprite> categorySprites;

    /// <summary>
    /// Filled by initBoxes with every node whose box is not yet opened; booster animations act only
    /// on these. crown_boxes is the subset whose box has the crown flag.
    /// </summary>
    List<Box> closed_boxes = new List<Box>();
    List<Box> crown_boxes = new List<Box>();

    public BoosterPanel boosterPanel;
    public CategoryLabel categoryTitle;

    public UTweenManager tween;

    //tutorial
    [Header("Tutorial")]
    public GameObject tutorialOpenBox;
    public Transform boxPlace;

    public GameObject tutorialBoosterXRay;

    /// <summary>
    /// applyCategoryColor reads _params.category, so _params has to be stored first; Start and
    /// initBoxes also depend on the values set here.
    /// </summary>
    void init(BoxScene.Params scene_args)
    {
        _params = scene_args;
        _game = _params.game;
        applyCategoryColor();
    }

    void OnEnable()
    {
        // Each AddListener here is matched by a RemoveListener in OnDisable, so the booster
        // handlers are attached only while the scene is enabled.
        BoosterManager.Instance.signalBoosterUsed.AddListener(onBoosterUsed);
        BoosterManager.Instance.signalInitiateBoosterBuyPopUp.AddListener(onOpenBuyBoosterPopUp);
    }

    void OnDisable()
    {
        BoosterManager.Instance.signalBoosterUsed.RemoveListener(onBoosterUsed);
        BoosterManager.Instance.signalInitiateBoosterBuyPopUp.RemoveListener(onOpenBuyBoosterPopUp);
    }

    void onOpenBuyBoosterPopUp(Booster booster_id)
    {
        buyBoosterRoute.startBuyBoosterRoute(booster_id, delegate(bool success) 
        {

        });
    }

    void onBoosterUsed(Booster booster_id)
    {
        // The used booster is disabled on the panel before its effect is played.
        boosterPanel.disableBooster(booster_id);

        if (booster_id == Booster.Box_X_Ray)
        {
            applyBooster_XRay();
        }
        else if (booster_id == Booster.Box_King_Boxes)
        {
            applyBooster_showCrown();
        }
    }

    //X-RAY
    void applyBooster_XRay()
    {
        stopBoosterAnimations();

        // The boxes are read as a 3x3 grid in row-major order, so at least nine are needed. The
        // delay is step * (y + 0.1x): the box at x=2, y=1 (index 5) starts at 1.2, so rows are
        // staggered by 1 and boxes within a row by 0.1.
        float step = 1.0f;

        for (int y = 0; y < 3; y++)
        {
            for (int x = 0; x < 3; x++)
            {
                Box node = boxes[x + y * 3];
                node.startXRayAnimation(tween, step * (y + 0.1f*x));
            }
        }
    }

    //KING CROWN
    void applyBooster_showCrown()
    {
        // The crown box plus one random other closed box are highlighted and the rest hidden,
        // leaving two candidates. Any running booster animation is stopped first.
        stopBoosterAnimations();

        Box crown_box = crown_boxes[0];

        List<Box> fake_boxes = new List<Box>(0);
        foreach (Box b in closed_boxes)
        {
            if (b.boxInfo.boxId != crown_box.boxInfo.boxId)
                fake_boxes.Add(b);
        }

        Box fake_box = URandom.getArrayRandomElement(fake_boxes);
                
        foreach (Box b in closed_boxes)
        {
            int id = b.boxInfo.boxId;
            if (id == crown_box.boxInfo.boxId || id == fake_box.boxInfo.boxId)
            {
                b.startCrownAnimationHiglight(tween);
            }
            else
            {
                b.startCrownAnimationHide(tween);
            }
        }
    }

	void Start()
	{
        initBoxes();

        // Tutorials start only after initBoxes has linked the boxes. The booster tutorial runs
        // only when the requested booster is X-ray.
        if (_params.tutorial.boxTutorial)
        {
            Tutorial_OpenBox.startTutorial(this, _params.tutorial);
        }

        if (_params.tutorial.boxBoosterTutorial && _params.tutorial.boosterTutorial_id == Booster.Box_X_Ray)
        {
            Tutorial_Booster.startTutorial(this, tutorialBoosterXRay, boosterPanel, _params.tutorial);
        }

        if (_params.tutorial.disableBoxBoosters) {
            boosterPanel.disablePanel();
        }
	}

    void initBoxes()
    {
        if (_game == null)
            return;

        // Box i is paired with _game.nextMove.boxes[i] by index. onBoxClick also looks up
        // boxes[box_id], so click ids are used as indices into this same list.
        int n = boxes.Count;
        for (int i = 0; i < n; i++)
        {
            Box node = boxes[i];
            TriviaBox info = _game.nextMove.boxes[i];
            node.boxInfo = info;
            if (!info.isOpened)
            {
                node.signalOnBoxClick.AddListener(onBoxClick);
                if (info.crown)
                    crown_boxes.Add(node);
                closed_boxes.Add(node);
            }
            
        }

        // The king booster needs a crown box and at least three closed boxes, so there is always a
        // decoy to pick. With only two closed boxes it is disabled.
        if (closed_boxes.Count < 3 || crown_boxes.Count == 0)
        {
            boosterPanel.disableBooster(Booster.Box_King_Boxes);
        }
    }

    void blockAllBoxes()
    {
        foreach (Box box in boxes)
        {
            box.isEnabled = false;
        }
    }

    void onBoxConfirm()
    {
        onBoxSelected(selected_box);
    }

    /// <summary>
    /// Guards the callback so it runs at most once, even if the confirm button fires again.
    /// </summary>
    bool callback_called = false;
    void onBoxSelected(TriviaBox box_info)
    {
        if (callback_called)
            return;

        callback_called = true;
        _params.callback(box_info);
    }

    void showConfirmBoxPopUp()
    {
        OpenBoxBlackPopUp.Params p = new OpenBoxBlackPopUp.Params();
        p.tutorial = _params.tutorial;
        p.boxInfo = selected_box;

        // The play-button listener is attached when the pop-up is created; confirming leads to
        // onBoxConfirm and then onBoxSelected.
        OpenBoxBlackPopUp.createPopUp(this, p, delegate(OpenBoxBlackPopUp popup)
        {
            popup.signalPlayButtonClick.AddListener(onBoxConfirm);
        });
    }

    void stopBoosterAnimations()
    {
        foreach (Box b in closed_boxes)
        {
            b.stopAnimations(tween);
        }
    }

    void showOpenBoxAnimation()
    {
        // Stops booster animations and disables the panel so no booster can start during the
        // opening. The confirm pop-up appears only when the open animation's completion delegate
        // runs.
        stopBoosterAnimations();
        boosterPanel.disablePanel();

        selected_box_node.startOpenBoxAnimation(tween, delegate() {
            showConfirmBoxPopUp();
        });

        if (_params.tutorial.boxLogTutorial != null)
            Statistics2.logTutorialStart(_params.tutorial.boxLogTutorial);
    }

    TriviaBox selected_box;
    Box selected_box_node;
    bool box_chosen = false;

    void onBoxClick(int box_id)
    {
        // Only the first click counts. All boxes are blocked, and the selection is stored before
        // showOpenBoxAnimation, which reads selected_box_node.
        if (box_chosen)
            return;

        box_chosen = true;
        blockAllBoxes();

        selected_box_node = boxes[box_id];
        selected_box = selected_box_node.boxInfo;

        showOpenBoxAnimation();
        signalOnBoxClick.Invoke(box_id);
    }

    void applyCategoryColor()
    {
        Category cat = _params.category;

        foreach (CategorySprite catSprite in categorySprites)
        {
            catSprite.category = cat;
        }

        categoryTitle.category = cat;
    }

    /// <summary>
    /// Loads the scene asynchronously and calls init on the loaded instance with the given params.
    /// </summary>
    public static void openScene(BoxScene.Params scene_args)
    {
        openSceneAsync<BoxScene>("BoxScene", delegate(BoxScene scene) 
        {
            scene.init(scene_args);
        });
    }
}
