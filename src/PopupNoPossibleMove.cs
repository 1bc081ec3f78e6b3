/*
 * Slides a panel in from the right, holds it, and slides it out to the left. It then invokes
 * _onClose and hides the popup, so Set must be called first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PopupNoPossibleMove : DorteRia.AbstractPopup
{    
    [SerializeField]
    public GameObject slidePanel;

    private List<GameObject> _listClearConditions = new List<GameObject>();
    private Action _onClose = null;
    
    public void Start()
    {
        destroyAfterUse = true;
        StartCoroutine(ProcessSlide());
    }

    private IEnumerator ProcessSlide()
    {
        slidePanel.transform.localPosition = new Vector3(Screen.width, 0f, 0f);

        // The panel enters at 0.5 seconds, leaves at 2.7 seconds, and Close runs at 3.8 seconds.
        yield return new WaitForSeconds(0.5f);
        slidePanel.transform.DOLocalMoveX(0f, 0.6f).SetEase(Ease.OutBack);

        yield return new WaitForSeconds(1.6f);
        slidePanel.transform.DOLocalMoveX(-Screen.width, 0.6f).SetEase(Ease.InBack);

        yield return new WaitForSeconds(1.1f);
        Close();
    }

    private void Close()
    {
        _onClose();
        Hide();
    }

    public void Set(Action onClose_)
    {
        _onClose = onClose_;
    }
}
