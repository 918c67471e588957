/*
 * Runs a scroll list of mail rows that can animate removing rows. deleteItemWithAnimation stores
 * the indices to drop and the replacement items and sets the delete state, so each later Update
 * calls UpdateDeleteAnimation. That method advances one of three phases per frame: deleted rows
 * fade out; rows below them, the scroll offset and the trailing page button slide into place; then
 * newComponent is rebuilt without the deleted rows, and the new items are appended below and fade
 * in one by one. The panel then returns to idle and relays out.
 */
using UnityEngine;

[System.Serializable]
public class ScrollViewForMail : ScrollView
{    
    /// <summary>
    /// Phases of the delete animation, run in declared order; m_state stays PANEL_DELETE_ITEM
    /// through all three.
    /// </summary>
    [System.Serializable]
    public enum DeleteItemState
    {
        DELETE_ITEM_FADE_OUT = 0,
        RESET_ITEM_POSITION = 1,
        NEW_ITEM_FADE_IN = 2,
    }
    DeleteItemState deleteItemState;
    /// <summary>
    /// Indices into newComponent of the rows to remove; the neighbour checks and the final rebuild
    /// both assume they are sorted ascending.
    /// </summary>
    UnityScript.Lang.Array deleteItemIndexArr = null;
    /// <summary>
    /// Replacement items appended once the deleted rows are gone.
    /// </summary>
    UnityScript.Lang.Array itemsArr = null;   
    float timeGap = 0f;    
    /// <summary>
    /// Alpha a new item must reach before the next one in itemsArr starts fading in.
    /// </summary>
    float startAlphaForFadein = 0.3f;
    
    /// <summary>
    /// Alpha change per second, so at 1 a full fade takes about one second.
    /// </summary>
    int alphaSpeed = 1;
    int moveSpeed = 100;    
    float fadeoutAlpha = 0f;
    float fadeinAlpha = 0f;
    
    int maxMailNum = 10;
    int totalPage = 0;
    int curPage = 0;
    float btnDesPos = 0f;
    int heightOfItem = 0;
    
    float postM_nOffset = 0f;
    
    /// <summary>
    /// Starts the delete animation; a null index array leaves all state untouched. itemsArr is
    /// always replaced, by an empty array when no items are given, so later phases never read a
    /// null array. Each given item must be an EmailItem, because it is cast and hidden here.
    /// </summary>
    public virtual void deleteItemWithAnimation(UnityScript.Lang.Array _indexArr, UnityScript.Lang.Array _itemsArr = null, int _curPage = 0, int _totalPage = 0)
    {
        if(_indexArr != null)
        {
            m_state = Panel_State.PANEL_DELETE_ITEM;
            deleteItemState = DeleteItemState.DELETE_ITEM_FADE_OUT;
            
            deleteItemIndexArr = _indexArr;
            itemsArr = new UnityScript.Lang.Array();
            totalPage = _totalPage;
            
            fadeoutAlpha = 1f;
            
            if(_itemsArr != null && _itemsArr.length > 0)
            {
                itemsArr = _itemsArr;
                EmailItem tmpEmailItem = null;
                for(int i = 0; i < itemsArr.length; ++i)
                {
                    tmpEmailItem = itemsArr[i] as EmailItem;
                    tmpEmailItem.alpha = 0f;
                }
            }
            
            curPage = _curPage;
        }
    }
    
    /// <summary>
    /// Advances the delete animation by one frame using Time.deltaTime. Each call handles only the
    /// current phase and switches deleteItemState when that phase finishes.
    /// </summary>
    void UpdateDeleteAnimation()
    {
        timeGap = Time.deltaTime;
        int iIndex = 0;
        EmailItem tmpEmailItem ;
        int gap = 0;
        if(deleteItemState == DeleteItemState.DELETE_ITEM_FADE_OUT)
        {
            // The clamp below sets exactly 0, so the reset phase begins on the frame after the
            // last fade step; the slide targets are computed once, here.
            if(fadeoutAlpha == 0f)
            {
                deleteItemState = DeleteItemState.RESET_ITEM_POSITION;
                if(totalPage > 1)
                {
                    // As many rows come in as go out, so neither the offset nor the page button
                    // needs to move.
                    if(deleteItemIndexArr.length == itemsArr.length)
                    {
                        postM_nOffset = m_nOffSet;
                        btnDesPos = (newComponent[newComponent.Count - 1] as UIObject).rect.y;
                    }
                    else if(deleteItemIndexArr.length > itemsArr.length)
                    {
                        // More rows go out than come in, so the list shrinks by gap rows of
                        // heightOfItem each.
                        gap = deleteItemIndexArr.length - itemsArr.length;//we should add 'gap' items to one page
                        
                        // If the whole scroll range is shorter than the lost height, the view
                        // returns to the top. Otherwise the offset is kept while it stays in the
                        // shrunk range. For example, with heightOfItem 100, gap 2 and m_nMaxOffset
                        // 300, an offset of -250 would end at -450, so the target becomes 200 -
                        // 300 = -100.
                        if(m_nMaxOffset > 0 && m_nMaxOffset < gap * heightOfItem)
                        {
                            postM_nOffset = 0;
                        }
                        else if(m_nMaxOffset >= gap * heightOfItem)
                        {
                            if(m_nOffSet - (gap * heightOfItem) >= (-m_nMaxOffset))
                            {
                                postM_nOffset = m_nOffSet;
                            }
                            else
                            {
                                postM_nOffset = (gap * heightOfItem) - m_nMaxOffset;
                            }
                        }
                        btnDesPos = (newComponent[newComponent.Count - 1] as UIObject).rect.y - gap * heightOfItem;
                    }
                    else if(deleteItemIndexArr.length < itemsArr.length)
                    {
                        postM_nOffset = m_nOffSet;
                        btnDesPos = (newComponent[newComponent.Count - 1] as UIObject).rect.y + gap * heightOfItem;
                    }
                }
                else
                {
                    // A single page has no page button to slide, so a trailing non-mail component
                    // is removed before the rows move.
                    if(!((newComponent[newComponent.Count - 1]) is EmailItem))
                        newComponent.RemoveAt(newComponent.Count - 1);//remove new page btn
                }
                
            }
            else
            {
                // Lower the shared alpha, clamp it at 0, and apply it to each deleted row that is
                // in range and is an EmailItem.
                fadeoutAlpha -= timeGap * alphaSpeed;
                if(fadeoutAlpha <= 0)
                    fadeoutAlpha = 0;
                iIndex = 0;
                for(; iIndex < deleteItemIndexArr.length; ++iIndex)
                {
                    if(_Global.INT32(deleteItemIndexArr[iIndex]) < newComponent.Count && 
                       (newComponent[System.Convert.ToInt32(deleteItemIndexArr[iIndex])]) is EmailItem)
                    {                        
                        tmpEmailItem = (newComponent[System.Convert.ToInt32(deleteItemIndexArr[iIndex])] as EmailItem);
                        tmpEmailItem.alpha = fadeoutAlpha;
                    }
                }
            }           
        }
        else if(deleteItemState == DeleteItemState.RESET_ITEM_POSITION)
        {
            int tmp = 0;
            // Distance allowed this frame. It is shortened when a row reaches its target, and the
            // shortened value is then used for later groups, the offset and the button in the same
            // frame.
            float move = timeGap * moveSpeed;
            float expY;
            bool allItemReset = true;
            if(newComponent != null && newComponent.Count > 1)
            {
                iIndex = 0;
                for(; iIndex < deleteItemIndexArr.length; ++iIndex)
                {
                    if(iIndex == deleteItemIndexArr.length - 1)
                    {//the last deleted item            
            
                        // Each deleted index leads a group. For the last one, the group is every
                        // row after it: the first row is steered to its target and the rest,
                        // skipping non-mail components, follow by the same distance.
                        tmp = _Global.INT32(deleteItemIndexArr[iIndex]);
                        
                        if(tmp < newComponent.Count - 1)
                        {//if the rest items has beyond this deleted item,then we should change their y.      
                            tmp += 1;  
                                      
                            if((newComponent[tmp]) is EmailItem)
                            {                                
                                tmpEmailItem = (newComponent[tmp] as EmailItem);
                                // The target y is the y now held by the component iIndex + 1
                                // places above, since that many deleted rows lie before it; with
                                // deleted indices 1 and 2, row 3 goes to component 1's y.
                                expY = (newComponent[tmp - (iIndex + 1)] as EmailItem).rect.y;
                                if(tmpEmailItem.rect.y == expY)
                                {
                                    continue;
                                }    
                                allItemReset = false;   
                                // Step up by move without passing the target; on overshoot, move
                                // becomes the remaining distance, so the following rows keep their
                                // spacing.
                                if(tmpEmailItem.rect.y - move < expY)
                                {
                                    move = tmpEmailItem.rect.y - expY;
                                    tmpEmailItem.rect.y = expY;             
                                }
                                else
                                {
                                    tmpEmailItem.rect.y = tmpEmailItem.rect.y - move;
                                }                                
                                                
                                tmp += 1;                            
                                while(tmp < newComponent.Count)
                                {//change the below items' y.
                                    if(newComponent[tmp] is EmailItem)
                                    {
                                        (newComponent[tmp] as EmailItem).rect.y = (newComponent[tmp] as EmailItem).rect.y - move;
                                    }
                                    tmp += 1;
                                }
                            }
                        }
                    }
                    else
                    {//not the last deleted item
                        // Adjacent deleted indices have no surviving rows between them, so a run
                        // is handled at its last index, which counts all deletions before it.
                        if(_Global.INT32(deleteItemIndexArr[iIndex]) + 1 
                            == _Global.INT32(deleteItemIndexArr[iIndex + 1]))
                        {//if deleted item's index are neighbors,igore the first'
                            continue;
                        }
                        tmp = _Global.INT32(deleteItemIndexArr[iIndex]) + 1;//neighbor item of deleted item

                        tmpEmailItem = (newComponent[tmp] as EmailItem);
                        expY = (newComponent[tmp - (iIndex + 1)] as EmailItem).rect.y;
                        if(tmpEmailItem.rect.y == expY)
                        {//no y change for this item
                            continue;
                        }   
                        allItemReset = false;
                        if(tmpEmailItem.rect.y - move < expY)
                        {
                            move = tmpEmailItem.rect.y - expY;
                            tmpEmailItem.rect.y = expY;             
                        }
                        else
                        {
                            tmpEmailItem.rect.y = tmpEmailItem.rect.y - move;
                        }           

                        tmp += 1;                        
                        // Rows strictly between this deleted index and the next follow the leading
                        // row by the same distance.
                        while(tmp < System.Convert.ToInt32(deleteItemIndexArr[iIndex + 1]))
                        {//change rest items between two deleted items' y
                            (newComponent[tmp] as EmailItem).rect.y = (newComponent[tmp] as EmailItem).rect.y - move;
                            tmp += 1;
                        }
                    }
                }
            }
            // The offset slides toward its target by move and lands exactly on it; any mismatch
            // keeps the phase running.
            if(m_nOffSet != postM_nOffset)
            {
                allItemReset = false;
                if(m_nOffSet < postM_nOffset)
                {
                    if(m_nOffSet + move > postM_nOffset)
                    {
                        m_nOffSet = postM_nOffset;     
                    }
                    else
                    {
                        m_nOffSet += move;
                    }
                }
                else
                {
                    if(m_nOffSet - move < postM_nOffset)
                    {
                        m_nOffSet = postM_nOffset;
                    }
                    else
                    {
                        m_nOffSet -= move;
                    }
                }
            }
            // The last component is taken as the page button and slides toward btnDesPos from
            // either side.
            if(totalPage > 1)
            {
                UIObject btn = (newComponent[newComponent.Count - 1]) as UIObject;
                if(btnDesPos != btn.rect.y)
                {
                    allItemReset = false;
                    if(btn.rect.y > btnDesPos)
                    {
                        if(btn.rect.y - move < btnDesPos)
                        {
                            btn.rect.y = btnDesPos;
                        }
                        else
                        {
                            btn.rect.y = btn.rect.y - move;
                        }
                    }
                    else
                    {
                        if(btn.rect.y + move > btnDesPos)
                        {
                            btn.rect.y = btnDesPos;
                        }
                        else
                        {
                            btn.rect.y = btn.rect.y + move;
                        }
                    }
                }
            }
            // The phase ends only on a frame where nothing moved.
            if(allItemReset)
            {//all items has reset to its' suitable position
                deleteItemState = DeleteItemState.NEW_ITEM_FADE_IN;
                tmp = 0;
                // Rebuild by walking all components while tmp points at the next deleted index;
                // this needs ascending indices. For example, components 0 to 4 with deleted
                // indices 1 and 3 keep 0, 2 and 4.
                UnityScript.Lang.Array normalItemArr = new UnityScript.Lang.Array();
                //we need remove the failing item,and add the new item.
                iIndex = 0;
                for(; iIndex < newComponent.Count; ++iIndex)
                {
                    if(tmp < deleteItemIndexArr.length && iIndex == _Global.INT32(deleteItemIndexArr[tmp]))
                    {
                        tmp += 1;
                    }
                    else
                    {
                        normalItemArr.Push(newComponent[iIndex]);                            
                    }
                }     
                
                newComponent.Clear();
                iIndex = 0;
                for(; iIndex < normalItemArr.length; ++iIndex)
                {
                    newComponent.Add(normalItemArr[iIndex] as UIObject);
                }     
                  
                if(newComponent.Count == 0)
                {
                    iIndex = 0;
                    for(; iIndex < itemsArr.length; ++iIndex)
                    {
                        newComponent.Add(itemsArr[iIndex] as UIObject);
                    }
                }
                else if((newComponent[newComponent.Count - 1]) is EmailItem)
                {                        
                    
                    // Each new item is placed just below the current last row, at its y plus its
                    // height, and then appended, so the new items stack in order.
                    iIndex = 0;
                    for(; iIndex < itemsArr.length; ++iIndex)
                    {
                        (itemsArr[iIndex] as EmailItem).rect.y = (newComponent[newComponent.Count - 1] as EmailItem).rect.y 
                                                                         + (newComponent[newComponent.Count - 1] as EmailItem).rect.height;
                        newComponent.Add(itemsArr[iIndex] as UIObject);
                    }
              
                }
                else
                {
                    // The page button is taken off the end, the new items are stacked under the
                    // last remaining row, and the button is put back last with its y unchanged.
                    UIObject newPageBtn = newComponent[newComponent.Count - 1];
                    newComponent.RemoveAt(newComponent.Count - 1);
                    iIndex = 0;
                    for(; iIndex < itemsArr.length; ++iIndex)
                    {
                        (itemsArr[iIndex] as EmailItem).rect.y = (newComponent[newComponent.Count - 1] as EmailItem).rect.y 
                                                                         + (newComponent[newComponent.Count - 1] as EmailItem).rect.height;
                        newComponent.Add(itemsArr[iIndex] as UIObject);                    
                    }   
                    newComponent.Add(newPageBtn);                                       
                }
            }  
        }
        else if(deleteItemState == DeleteItemState.NEW_ITEM_FADE_IN)
        {
            bool newMailAllFadein = true;
            fadeinAlpha = alphaSpeed * timeGap;
            iIndex = 0;
            // Fully opaque items are skipped, and the loop stops at the first item still below
            // startAlphaForFadein. Each item therefore starts only when the one before it reaches
            // 0.3, about 0.3 s apart at alphaSpeed 1.
            for(; iIndex < itemsArr.length; ++iIndex)
            {
                tmpEmailItem = (itemsArr[iIndex]) as EmailItem;
                if(tmpEmailItem.alpha == 1)
                    continue;
                newMailAllFadein = false;
                if(tmpEmailItem.alpha + fadeinAlpha > 1)
                {
                    tmpEmailItem.alpha = 1;
                }
                else
                    tmpEmailItem.alpha = tmpEmailItem.alpha + fadeinAlpha;
                if(tmpEmailItem.alpha < startAlphaForFadein)
                    break;
            }

            // Only a frame in which every item was already at 1 ends the phase, so an empty
            // itemsArr ends it on the first call.
            if(newMailAllFadein)
            {
                m_state = Panel_State.PANEL_IDL;
                AutoLayout();
            }
        }
    }
    
    public override void Update()
    {
        if (!scrollAble) return;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // && binds tighter than ||, so the press drops with other than one touch, or when
            // input is limited to actRect and the touch lies outside it.
            if (  Input.touchCount != 1              
                || !HoleScreenAct && !actRect.Contains(GetTouchPos()))
            {
                m_bTouch = false;
            }
            else
            {
                Touch oneTouch = Input.touches[0];

                // A Moved touch changes neither flag. Stationary keeps the press but clears
                // touchEnable, while Canceled and Ended release the press and set touchEnable
                // again.
                if (oneTouch.phase == TouchPhase.Began)
                {             
                    m_bTouch = true;
                }
                else if (oneTouch.phase == TouchPhase.Canceled)
                {
                    touchEnable = true;
                    m_bTouch = false;
                }
                else if (oneTouch.phase == TouchPhase.Stationary)
                {
                    touchEnable = false;
                    m_bTouch = true;
                }
                else if(oneTouch.phase == TouchPhase.Ended)
                {
                    m_bTouch = false;
                    touchEnable = true;
                }
            }
        }
        else
        {
            // A mouse press starts on button down inside the area, and ends on button up or when
            // the pointer leaves the area, unless HoleScreenAct makes the whole screen count.
            if (Input.GetMouseButtonDown(0) && (HoleScreenAct || actRect.Contains(GetTouchPos())))
            {
                m_bTouch = true;
            }
            else if (Input.GetMouseButtonUp(0) || (!HoleScreenAct && !actRect.Contains(GetTouchPos())))
                m_bTouch = false;
        }
        switch (m_state)
        {
            case Panel_State.PANEL_IDL:
                UpdateIdl();
                break;
            case Panel_State.PANEL_DRAG:
                UpdateDrag();
                break;
            case Panel_State.PANEL_SLIDE:
                UpdateSlide();
                break;
            case Panel_State.PANEL_MOVE:
                UpdateMove();
                break;
            case Panel_State.PANEL_DELETE_ITEM:
                UpdateDeleteAnimation();
                break;    
        }
        // The base bar length is rect.height squared over windowRect.height, e.g. 400 * 400 / 1600
        // = 100. A positive offset pulls the content past its top, so the bar shrinks by the
        // overshoot, never below 4, and is pinned to the top; an offset of 50 gives 100 * 300 /
        // 400 = 75.
        if (m_nOffSet > 0)
        {
            int iCal = (int)((rect.height * rect.height) / windowRect.height);
            iCal = (int)Mathf.Max(4, iCal * (rect.height - (2 * m_nOffSet)) / rect.height);

            scrollBar.SetLength(iCal);
            scrollBar.MoveTo((int)(rect.width - scrollBar.width), 0);
        }
        else if (m_nOffSet < -m_nMaxOffset)
        {
            // Past the bottom limit the bar shrinks the same way by the overshoot beyond
            // -m_nMaxOffset and is pinned to the bottom.
            int iCal = (int)((rect.height * rect.height) / windowRect.height);
            iCal = (int)Mathf.Max(4, iCal * (rect.height + ((m_nOffSet + m_nMaxOffset) * 2)) / rect.height);

            scrollBar.SetLength(iCal);
            scrollBar.MoveTo((int)(rect.width - scrollBar.width), (int)(rect.height - scrollBar.GetLength()));
        }
        else
        {
            scrollBar.SetLength((int)((rect.height * rect.height) / windowRect.height));
            // A non-positive m_nMaxOffset is written back as 1 so the division works; the bar sits
            // at the fraction -offset / m_nMaxOffset of the free track.
            m_nMaxOffset = m_nMaxOffset <= 0 ? 1 : m_nMaxOffset;
            scrollBar.MoveTo((int)(rect.width - scrollBar.width), (int)((rect.height - scrollBar.GetLength()) * -m_nOffSet / m_nMaxOffset));
        }
            
        for (int i = 0; i < newComponent.Count; i++)
            (newComponent[i] as UIObject).Update();
        scrollBar.UpdateData();
    }
}
