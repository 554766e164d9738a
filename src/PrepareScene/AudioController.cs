/*
 * Holds the game's AudioSources and gates playback on the on/off flags kept by
 * DatacacheController. Sounds go through PlaySound with a source field as argument, while each
 * music track has its own wrappers that route through PlayMusic. The flags are read at each play
 * call. The TurnOn and TurnOff methods only write the flags, so a track already playing keeps
 * going until it is stopped.
 */
using UnityEngine;
using Common.Datacache;

namespace PrepareScene
{
    /// <summary>
    /// Every sound and music track of the game, kept from the prepare scene across scenes. Sounds
    /// play only while sound is on and music only while music is on (DatacacheController).
    /// </summary>
    public class AudioController : MonoBehaviour
    {
        // Music
        public AudioSource backgroundMusic, loginSceneMusic, battle01Music;

        // Menus and matching
        public AudioSource talkBlockClick, elfSlotClick, loginSceneBallFallDown, startFindMatch, findingMatch, startMatch,
            blueTeamRound, redTeamRound, adventureFinished;

        // Pieces and skills
        public AudioSource elfClicked, elfPutGround, elfAttack, elfDeath, energyBall, explosionFireball, saintLightHeal,
            smallHeal, smallFocusPower, angryYell, angryBuff, smallExplosion, smallExplosion002, goblinEvilLaugh,
            darkWind, darkWind02, darkWind03, swordBody, saintLightFocus, saintLight, saintLight02, eatBlood, bigHeal,
            crazyGuitar, powerUp, powerUp02, powerUp03, shootSomething, shootSomething002, shootSomething003,
            nukeExplosion, bigExplosion, sharkAttack, eatingChewing, stormSpell, horrorSpell01, fart, poof01,
            waterSpellImpact, rushBombShoot, goToWork, fireGrow, bird, hitlerDead, kingLaugh, zombieHeal, wind,
            darkEvilBlast, blizzardWind, sunWind, debuff01;

        /// <summary>
        /// Searches the loaded scenes on every call rather than caching; returns null when no
        /// active instance exists.
        /// </summary>
        public static AudioController GetInstance()
        {
            return FindObjectOfType<AudioController>();
        }

        /// <summary>
        /// The sound flag is checked per call; when sound is off the source is left untouched, not
        /// stopped.
        /// </summary>
        public void PlaySound(AudioSource sound)
        {
            if (DatacacheController.GetInstance().IsSoundOn())
            {
                sound.Play();
            }
        }

        /// <summary>
        /// Stopping ignores the flags, so sources can be silenced after sound or music is turned
        /// off.
        /// </summary>
        public void StopSound(AudioSource sound)
        {
            sound.Stop();
        }

        public void StopMusic(AudioSource music)
        {
            music.Stop();
        }

        /// <summary>
        /// A track already playing goes on rather than starting over.
        /// </summary>
        private void PlayMusic(AudioSource music)
        {
            if (DatacacheController.GetInstance().IsMusicOn() && !music.isPlaying)
            {
                music.Play();
            }
        }

        public void PlayBackgroundMusic() { PlayMusic(backgroundMusic); }
        public void PauseBackgroundMusic() { backgroundMusic.Pause(); }
        public void StopBackgroundMusic() { backgroundMusic.Stop(); }

        /// <summary>
        /// Stop comes first so isPlaying is false and PlayMusic starts the track from its
        /// beginning; without it a playing track would just continue. With music off it stays
        /// stopped.
        /// </summary>
        public void RestartBackgroundMusic()
        {
            backgroundMusic.Stop();
            PlayMusic(backgroundMusic);
        }

        public void PlayLoginSceneMusic() { PlayMusic(loginSceneMusic); }
        public void StopLoginSceneMusic() { loginSceneMusic.Stop(); }

        public void PlayBattle01Music() { PlayMusic(battle01Music); }
        public void PauseBattle01Music() { battle01Music.Pause(); }
        public void StopBattle01Music() { battle01Music.Stop(); }

        /// <summary>
        /// These change only the cached flags; callers must stop or start tracks themselves for the
        /// change to be heard.
        /// </summary>
        public void TurnOnMusic() { DatacacheController.GetInstance().TurnOnMusic(); }
        public void TurnOffMusic() { DatacacheController.GetInstance().TurnOffMusic(); }
        public void TurnOnSound() { DatacacheController.GetInstance().TurnOnSound(); }
        public void TurnOffSound() { DatacacheController.GetInstance().TurnOffSound(); }
    }
}
