/*
 * Runs a skin-win lottery popup in which two animations both end on the skin given to SetSkinId.
 * Update scrolls the classes labels upward in a wrapping column and slows them through three speed
 * phases. It calls StopAnimation when the label at _targetIndex settles near y 0, or after 10
 * seconds. RunLotterySnakeAnimation chains DOTween slides of two skin images with random pictures,
 * and switches to the won skin once _stopped is set. StopAnimation freezes Update, grants and
 * selects the skin, and shows the close button.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Scripts.Core.Message;
using Scripts.Core.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
  public class UILottery : MonoBehaviour
  {
    /// <summary>
    /// Speeds are local units per frame. The ±4 stop window in Update is 8 units wide, so a label
    /// moving 6 or 3 per frame cannot skip over it.
    /// </summary>
    const float SLOW_SPEED = 6f;
    const float LAST_SPEED = 3f;
    public Text[] classes;
    bool _slowDownStage;
    bool _lastStage;
    bool _stopped;
    public UIDebris[] debris;

    public Image _imgLottery;
    public Text _txtQuestion;
    public Button _btnClose;

    float _scrollSpeed = 80;
    float _optionHeight = 200;

    int _targetIndex = 2;

    int _typeId = 0;
    int _skinId = 0;

    public GameObject _lotteryBgDark;
    public GameObject _lotteryBgLight;

    float _deltaTime;

    public Image[] imgSkins;
    /// <summary>
    /// World positions of the skin images, captured in Start. Slots 0, 1 and 2 are read, so
    /// imgSkins needs at least three entries.
    /// </summary>
    List<Vector3> _skinPositions;

    float _skinDelta = 550;
    /// <summary>
    /// Holds -1 while the lottery runs. After the stop it becomes 1, then 0, so exactly two more
    /// slides show the won skin and the chain then ends.
    /// </summary>
    int _skinSwitchStop = -1;

    void Start()
    {
      EventTriggerListener.Get(_btnClose.gameObject).onClick += BtnCloseClicked;
      _btnClose.gameObject.SetActive(false);

      _skinPositions = new List<Vector3>();
      for (int i = 0; i < imgSkins.Length; ++i)
      {
        _skinPositions.Add(new Vector3(imgSkins[i].transform.position.x, imgSkins[i].transform.position.y, imgSkins[i].transform.position.z));
      }

      _deltaTime = 0;
      // StartLottery reads _typeId here, so SetSkinId must be called before Start runs.
      StartLottery();
      if (GameManager.GetInstance().SceneMode == SceneMode.DARK)
      {
        this._imgLottery.color = new Color(52f / 255f, 89f / 255f, 179f / 255f);
        this._lotteryBgDark.gameObject.SetActive(true);
        this._lotteryBgLight.gameObject.SetActive(false);
      }
      else if (GameManager.GetInstance().SceneMode == SceneMode.LIGHT)
      {
        this._imgLottery.color = new Color(54f / 255f, 138f / 255f, 125f / 255f);
        this._lotteryBgDark.gameObject.SetActive(false);
        this._lotteryBgLight.gameObject.SetActive(true);
      }
    }

    public void SetSkinId(int skinId)
    {
      _skinId = skinId;
      Skin skin = SkinManager.Instance.GetSkinById(skinId);
      _typeId = skin.typeid;
    }

    void StartLottery()
    {
      // Converts typeid to a zero-based label index, e.g. typeid 3 stops on classes[2].
      _targetIndex = _typeId - 1;
      _slowDownStage = false;
      _lastStage = false;
      _stopped = false;
      _scrollSpeed = 80;
      _imgLottery.DOFade(1, 0.1f);
      _imgLottery.GetComponent<Animator>().SetTrigger("StartShaking");
      MessageHandler.Instance.notify(Messages.SWITCH_SKIN);
      RunLotterySnakeAnimation();
    }

    public void BtnCloseClicked(GameObject obj)
    {
      // The scene is reset and swipe re-enabled only when no skin UI exists under UI_Canvas.
      // Otherwise only SHOW_SKIN is sent before closing.
      if (GameObject.Find("UI_Canvas/UISkin(Clone)") == null)
      {
        GameManager.GetInstance().CurrentCameraType = CameraType.NORMAL;
        GameManager.GetInstance().ResetScene();
        SnakeManager.Instance.GetPlayerSnake().ClearBalls();
        MessageHandler.Instance.notify(Messages.TOGGLE_SNAKE_SWIPE, true);
      }

      MessageHandler.Instance.notify(Messages.SHOW_SKIN);
      Destroy(gameObject);
      GameManager.PauseGame();
    }

    public void StartDebrisAnimation()
    {
      Debug.LogError("Play Get Skin");
      SoundManager.GetInstance().PlayGetSkin();
      for (int j = 0; j < debris.Length; ++j)
      {
        debris[j].gameObject.SetActive(true);
        // The zero-length fade sets alpha to 0, so each piece fades in from invisible over 0.5 s.
        debris[j].GetComponent<Image>().DOFade(0, 0);
        debris[j].GetComponent<Image>().DOFade(1, 0.5f);
        debris[j].transform.localPosition = new Vector3(0, 0, 0);
        debris[j].StartAnimation(Random.Range(0f, 360f));
      }
    }

    public void UpdateDebris()
    {
    }

    void OnDestroy()
    {
      StopAllCoroutines();
      // This kills the skin sequences too, because they are built with SetTarget(this). Without
      // it, their self-scheduling callbacks would keep running.
      this.DOKill();
    }

    IEnumerator DelayShowSnake()
    {
      yield return new WaitForSeconds(2f);
    }

    void StopAnimation()
    {
      _scrollSpeed = 0;
      _stopped = true;
      _imgLottery.GetComponent<Animator>().SetTrigger("StopShaking");
      StartCoroutine("DelayShowSnake");

      _btnClose.gameObject.SetActive(true);

      // The skin is recorded and selected before the upload and the SKIN_CHANGED notice.
      SkinManager.Instance.AddClickedSkin(_skinId);
      SkinManager.Instance.AddSkin(_skinId);
      SkinManager.Instance.SelectedSkinId = _skinId;
      Network.Instance.UploadUserSkin(null);
      MessageHandler.Instance.notify(Messages.SKIN_CHANGED, _skinId);
    }

    void RunLotterySnakeAnimation()
    {

      if (_skinSwitchStop == 1)
      {
        _skinSwitchStop--;
      }
      else if (_skinSwitchStop == 0)
      {
        return;
      }
      var sequence = DOTween.Sequence().SetTarget(this);
      float duration = 0;
      // Each slide takes 0.2 s while scrolling and 0.5 s once the last stage is reached.
      if (_lastStage == false)
      {
        duration = 0.2f;
      }
      else
      {
        duration = 0.5f;
      }
      // imgSkins[0] slides from slot 0 to slot 2 while imgSkins[1] slides from slot 1 to slot 0.
      sequence.Append(imgSkins[0].transform.DOMoveY(_skinPositions[2].y, duration).SetEase(Ease.Linear));
      sequence.Join(imgSkins[1].transform.DOMoveY(_skinPositions[0].y, duration).SetEase(Ease.Linear));
      sequence.AppendCallback(() =>
      {
        // The image that left returns to slot 1 to become the next incoming one.
        imgSkins[0].transform.position = new Vector3(imgSkins[1].transform.position.x, _skinPositions[1].y, imgSkins[1].transform.position.z);

        int randSkinId = Random.Range(0, SkinManager.Instance.GetAllSkins().Count);
        if (_stopped)
        {
          AssetRef.SetImage(imgSkins[0], string.Format("Prefab/SkinSmall/skin_s_{0}", _skinId));

          // Trace after the stop: this callback sees -1 and sets 1. The next call lowers it to 0
          // and runs one slide. That slide's callback sees 0 and plays the debris, and the call
          // after it returns.
          if (_skinSwitchStop == -1)
          {
            _skinSwitchStop = 1;
          }
          else if (_skinSwitchStop == 0)
          {
            StartDebrisAnimation();
          }
        }
        else
        {
          AssetRef.SetImage(imgSkins[0], string.Format("Prefab/SkinSmall/skin_s_{0}", randSkinId));

        }
        // The swap keeps imgSkins[0] as the image now at slot 0, so the next slide moves the right
        // pair.
        var temp = imgSkins[0];
        imgSkins[0] = imgSkins[1];
        imgSkins[1] = temp;

        RunLotterySnakeAnimation();
      });

    }

    // Update is called once per frame
    void Update()
    {
      if (_stopped)
      {
        return;
      }
      _deltaTime += Time.deltaTime;
      for (var i = 0; i < classes.Length; ++i)
      {
        classes[i].transform.localPosition = new Vector3(classes[i].transform.localPosition.x, classes[i].transform.localPosition.y + _scrollSpeed, classes[i].transform.localPosition.z);
        // A label above _optionHeight + 10 (210 by default) is moved 200 below the label before it
        // in the array. For i 0 that is the last label.
        if (classes[i].transform.localPosition.y > _optionHeight + 10)
        {
          SoundManager.GetInstance().PlayRoll();
          classes[i].transform.localPosition = new Vector3(classes[i].transform.localPosition.x, classes[(i + classes.Length - 1) % classes.Length].transform.localPosition.y - _optionHeight, classes[i].transform.localPosition.z);
        }
        // Reaching y 0 is checked within 4 units. The label two after the target starts the last
        // stage, but only once the slow stage is on. The target label then stops the lottery.
        if (Mathf.Abs(classes[(_targetIndex + 2) % classes.Length].transform.localPosition.y) < 4 && _slowDownStage && !_lastStage)
        {
          _lastStage = true;
        }
        if (Mathf.Abs(classes[(_targetIndex) % classes.Length].transform.localPosition.y) < 4 && _lastStage && !_stopped)
        {
          StopAnimation();
        }
        if (_deltaTime > 10 && !_stopped)
        {
          StopAnimation();
        }
      }
      if (!_slowDownStage && !_lastStage)
      {
        // Speed drops by 0.4 per frame from 80 and falls below 6 after about 186 frames. Shake
        // speed follows it, e.g. 20 * 0.028 + 0.44 = 1.0, and it is capped at 1.
        _scrollSpeed -= 0.4f;
        float animSpeed = _scrollSpeed * 0.028f + 0.44f;
        _imgLottery.GetComponent<Animator>().SetFloat("ShakingSpeed", animSpeed > 1 ? 1 : animSpeed);
      }

      if (_scrollSpeed < SLOW_SPEED || _lastStage)
      {
        // On first crossing SLOW_SPEED this switches to light shaking and pins the speed at 6.
        // After that, only the last stage changes it, to 3.
        if (_lastStage == false)
        {
          _imgLottery.GetComponent<Animator>().SetTrigger("StartShakingLight");
          _imgLottery.GetComponent<Animator>().SetFloat("ShakingSpeed", 0.1f);
          _slowDownStage = true;
          _scrollSpeed = SLOW_SPEED;
        }
        else if (_lastStage == true)
        {
          _scrollSpeed = LAST_SPEED;
        }
      }
    }
  }

  public class UILotteryRule : MonoBehaviour
  {
    public Button _btnConfirm;

    void Start()
    {
      EventTriggerListener.Get(_btnConfirm.gameObject).onClick += ConfirmBtnClicked;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ConfirmBtnClicked(GameObject obj)
    {
      Destroy(gameObject);
    }
  }

}
