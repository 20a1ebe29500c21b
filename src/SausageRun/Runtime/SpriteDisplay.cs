/*
 * A serializable holder of one sprite per supported language; Update writes the sprite matching
 * the given LanguageType into Container.
 */
using System;
using SausageRun.Data;
using UnityEngine;
using UnityEngine.UI;

namespace SausageRun.Runtime
{
    [Serializable]
    public class SpriteDisplay
    {

        public Image Container;
        
        public Sprite English;
        public Sprite Japanese;
        public Sprite Korean;

        public void Update(LanguageType language)
        {
            Container.sprite = SelectSprite(language);
        }

        Sprite SelectSprite(LanguageType language)
        {
            switch (language)
            {
                case LanguageType.English:
                    return English;
                case LanguageType.Japanese:
                    return Japanese;
                case LanguageType.Korean:
                    return Korean;

                // Any other LanguageType throws instead of keeping the old sprite, so a new
                // language needs both a case here and a sprite field.
                default:
                    throw new NotImplementedException("unknown language sprite requested");
            }
        }
    }
}
