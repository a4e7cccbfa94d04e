/*
 * Keeps a paged scroll view in step with its page dots and the knife shop: a drag turns off
 * centering and cancels any pending settle, and the end of a drag waits 0.2 s, turns centering
 * back on, lights the centered page's dot and passes that page to the shop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScrollViewCTL : MonoBehaviour
{
    [SerializeField] private UIScrollView _ScrollView;
    [SerializeField] private UICenterOnChild _centerOnChild;
    [SerializeField] private List<GameObject> _AllDot;
    [SerializeField] private ShopKnife shopKnife;
    [SerializeField] private Transform _TransCheck;
    private bool _isCheck = false;
    private Coroutine _CoroScroll;

    // Start is called before the first frame update
    void Start()
    {
        _ScrollView.onDragStarted += _StartDrag;
        _ScrollView.onDragFinished += _OnDragEnd;
        _centerOnChild.onFinished += _DoneSpring;
    }
    private void Update()
    {
    }
    private void _StartDrag()
    {
        _centerOnChild.enabled = false;
        // A settle still pending from the previous drag is stopped, so it cannot turn centering
        // back on during this drag.
        if (_CoroScroll != null)
        {
            StopCoroutine(_CoroScroll);
        }
        _isCheck = true;
    }
    private void _OnDragEnd()
    {
        _CoroScroll = StartCoroutine(Delay());
        _isCheck = false;
    }
    private void _DoneSpring()
    {
    }
    IEnumerator Delay()
    {
        yield return new WaitForSeconds(0.2f);
        _centerOnChild.enabled = true;
        // Dots are matched by child position, so _AllDot needs one entry per page child, and the
        // centered child's index k is the page number ShopKnife.SetCoinMustGetWeapon receives.
        for (int k = 0; k < _centerOnChild.transform.childCount; k++)
        {
            if (_centerOnChild.transform.GetChild(k).gameObject == _centerOnChild.centeredObject)
            {
                _AllDot[k].gameObject.SetActive(true);
                shopKnife.SetCoinMustGetWeapon(k, _centerOnChild.centeredObject.transform);
            }
            else
            {
                _AllDot[k].gameObject.SetActive(false);
            }
        }
    }
}
