/*
 * Holds three splatter colours and maps each sausage type to one of them. HoneyBun shares the
 * Smoked colour, FireBoots shares the Blutwurst colour, and any other type throws.
 */
using System;
using UnityEngine;

namespace SausageRun.Data
{
    [Serializable]
    public class SkinSplatterColorPack
    {
        public Color Smoked;

        public Color Weisswurst;

        public Color Blutwurst;

        public Color Get(SausageType type)
        {
            switch (type)
            {
                case SausageType.HoneyBun:
                case SausageType.Smoked:
                    {
                        return Smoked;
                    }
                case SausageType.Weisswurst:
                    {
                        return Weisswurst;
                    }
                case SausageType.Blutwurst:
                case SausageType.FireBoots:
                    {
                        return Blutwurst;
                    }
                // A new SausageType needs a case here, or requesting its colour throws.
                default:
                    {
                        throw new System.NotImplementedException("unknown splatter color requested");
                    }
            }
        }
    }
}
