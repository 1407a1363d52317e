/*
 * Renders one reward choice inside a points box with grey, selected and gotten overlays, and
 * reports clicks by the index its owner assigned.
 */
using System;
using UnityEngine;

    public class DiceRewardRender : MonoBehaviour
    {
        public enum State
        {
            gray = 0,
            selected,
            gotten
        }

        public ItemIconRenderer icon;
        public UILabel desc;
        public UISprite state_gray;
        public UISprite state_select;
        public UISprite state_gotten;

        /// <summary>
        /// Stays -1 until the owning slot assigns it, so a click before that reports -1.
        /// </summary>
        private int _index = -1;
        public delegate void ClickEventHandler(int index);
        public event ClickEventHandler OnRewardClickHandler;

        public int Index
        {
            set { _index = value; }
        }

        public void ClearState()
        {
            state_gray.gameObject.SetActive(false);
            state_select.gameObject.SetActive(false);
            state_gotten.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only turns the matching overlay on, never off, so callers run ClearState first to keep a
        /// single overlay showing.
        /// </summary>
        public void SetState(State state)
        {
            switch (state)
            {
                case State.gray:
                    state_gray.gameObject.SetActive(true);
                    break;
                case State.selected:
                    state_select.gameObject.SetActive(true);
                    break;
                case State.gotten:
                    state_gotten.gameObject.SetActive(true);
                    break;
            }
        }

        public void OnRewardClick()
        {
            if (OnRewardClickHandler != null)
            {
                OnRewardClickHandler.Invoke(_index);
            }
        }
    }
