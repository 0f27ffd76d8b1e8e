namespace DORLAVIA
{
    /// <summary>
    /// One shared instance of each system, created on first use. Their data comes later from the
    /// controllers (audio, effect config, tutorial controller, saved flags).
    /// </summary>
    public static class Systems
    {
        public static readonly TutorialSystem Tutorial;
        public static readonly HitPointSystem HitPoint;
        public static readonly SoundSystem Sound;
        public static readonly TweenSystem Tweens;
        public static readonly DisableSystem Disable;
        public static readonly IdleEffectSystem IdleEffect;
        public static readonly LevelTableSystem LevelTable;

        static Systems()
        {
            Tutorial = new TutorialSystem();
            HitPoint = new HitPointSystem();
            Sound = new SoundSystem();
            Tweens = new TweenSystem();
            Disable = new DisableSystem();
            IdleEffect = new IdleEffectSystem();
            LevelTable = new LevelTableSystem();
        }
    }
}
