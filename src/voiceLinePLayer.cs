/*
 * Plays randomly chosen voice clips for one fighter, grouped into pools by the kind of moment, and
 * can route a line to the other fighter. playLine drops the request while a shared cooldown from
 * any speaker is running, picks a pool for the line type, plays one random clip from it and pushes
 * the cooldown to the end of that clip. quicksend and the onHit case go through sendVoiceline, a
 * coroutine that waits and then calls playLine here or on another voiceLinePLayer in the scene. An
 * onHit line can queue a follow-up reaction timed to start after the hit clip ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class voiceLinePLayer : MonoBehaviour
{
    public enum lineType
    {
        neutralAttack,neutralCharged,roundStart,onHit,neutralFullyCharged,pushBlock,
        roundWin,matchWin,roundLose,matchLose
    }
    [SerializeField] AudioSource source;
    [SerializeField] AudioClip[] neutralAttack;
    [SerializeField] AudioClip[] neutralCharged;
    [SerializeField] AudioClip[] roundStart;
    [SerializeField] AudioClip[] onHit;
    [SerializeField] AudioClip[] neutralFullyCharged;
    [SerializeField] AudioClip[] pushBlock;
    [SerializeField] AudioClip[] roundWin;
    [SerializeField] AudioClip[] matchWin;
    [SerializeField] AudioClip[] roundLose;
    [SerializeField] AudioClip[] matchLose;
    [SerializeField] float volumeScale = 1.0f;
    float volume = 1.0f;
    /// <summary>
    /// Pool chosen by the latest playLine call; for onHit it holds a single clip already picked by
    /// singleOutLine.
    /// </summary>
    AudioClip[] current_pool;
    /// <summary>
    /// Length in seconds of the last picked clip plus line_padding; onHit uses it as the wait
    /// before its follow-up line.
    /// </summary>
    float line_delay;
    private RoundManager roundManager;
    /// <summary>
    /// Static, so one cooldown covers every voiceLinePLayer: a line from either fighter blocks both
    /// until it ends.
    /// </summary>
    private static float nextGlobalVoiceAllowedAt;
    float line_padding = 0;
    
    void Start()
    {
        roundManager = FindAnyObjectByType<RoundManager>();
    }
    AudioClip[] singleOutLine(AudioClip[] pool)
    {
        // An empty or null pool, or a null clip, throws here; the catch then zeroes the delay and
        // returns a one-element array holding null, which playLine skips.
        try
        { 
        AudioClip chosen = pool[Random.Range(0, pool.Length)];
        line_delay = chosen.length + line_padding;
        return new AudioClip[]{chosen};
        }
        catch
        {
            print("missing voicelines");
            line_delay = 0;
            return new AudioClip[1];
        }
        

    }

    public void setVolume(float volume)
    {
        source.volume = volume;
        // Kept for every later line, on top of the volume settings and volumeScale.
        this.volume = volume;
    }
    public void quicksend(lineType line){
        StartCoroutine(sendVoiceline(line,0.1f,true));
    }
    IEnumerator sendVoiceline(lineType line,float send_delay, bool sendToOpponent = false, string extraInfo = null)
    {
        yield return new WaitForSeconds(send_delay);
        voiceLinePLayer receiver = this;
        if (sendToOpponent)
        {
            var speakers = FindObjectsByType<voiceLinePLayer>(FindObjectsSortMode.None);
            // Each other speaker overwrites receiver, so the last one found wins; with two
            // fighters that is the opponent, and with none the line is dropped.
            foreach (var speaker in speakers)
            {
                print(speaker.gameObject.name);
               if (speaker != this)
                {
                    receiver = speaker;
                }
               
            }
            if (receiver == this)
            {
                print("SELF REFRENCE");
            }
            else
            {
                receiver.playLine(line, extraInfo);
            }
        }
        else
        {
            receiver.playLine(line, extraInfo);
        }

        
        
       
    }
    public void playLine(lineType line, string extraInfo = null)
    {
        // Drop the line if someone else is still mid-voiceline - creates
        // natural voice exchanges instead of both players talking over
        // each-other constantly.
        if (Time.unscaledTime < nextGlobalVoiceAllowedAt)
        {
            return;
        }
        print("play line recived");
        switch (line)
        {
            case lineType.neutralAttack:
                current_pool = neutralAttack;
                break;
            case lineType.neutralCharged:
                current_pool = neutralCharged;
                break;
            case lineType.roundStart:
                current_pool = roundStart;
                print("play start line");
                break;
            case lineType.onHit:
                current_pool = singleOutLine(onHit);
                if (extraInfo == "matchLose")
                {
                    // On a match-ending hit, half the time the opponent answers with matchWin and
                    // otherwise this speaker says matchLose, both after line_delay so the hit clip
                    // ends first.
                    switch (Random.Range(0,2))
                    {
                        case 0:
                            StartCoroutine(sendVoiceline(lineType.matchWin,line_delay,true));
                            break;
                        case 1:
                            StartCoroutine(sendVoiceline(lineType.matchLose,line_delay));
                            break;
                    }

                    break;
                }

                // Range(0, 3) yields 0, 1 or 2: opponent roundWin, own roundLose, or for 2 no
                // follow-up.
                switch (Random.Range(0, 3))
                {
                    case 0:
                        StartCoroutine(sendVoiceline(lineType.roundWin,line_delay,true));
                        break;
                    case 1:
                        StartCoroutine(sendVoiceline(lineType.roundLose,line_delay));
                        break;
                }
                break;
            case lineType.neutralFullyCharged:
                 
                current_pool = neutralFullyCharged;
                break;

            case lineType.pushBlock:
                current_pool = pushBlock;
                break;
            case lineType.roundWin:
                current_pool = roundWin;
                break;
            case lineType.matchWin:
                current_pool = matchWin;
                break;
            case lineType.roundLose:
                current_pool = roundLose;
                break;
            case lineType.matchLose:
                current_pool = matchLose;
                break;
            default:
                print("TRYING TO PLAY VOICELINE THAT DOES NOT EXIST: " + line);
            break;
        }
        
        if (current_pool == null || current_pool.Length == 0 || source == null) return;
        AudioClip clip = current_pool[Random.Range(0, current_pool.Length)];
        if (clip != null)
        {
            // Track how long this clip runs so the global cooldown can expire
            // when the voice is actually finished.
            line_delay = clip.length + line_padding;
            source.Stop();
            source.clip = clip;
            // Volume multiplies the setVolume value, volumeScale and the manager's voice and
            // master volume, so 0.8 * 1 * 0.5 * 1 gives 0.4; without a manager the last factor is
            // 1.
            source.volume = volume * volumeScale * (newSoundManager.Instance != null ? newSoundManager.Instance.voiceVolume * newSoundManager.Instance.masterVolume : 1f);
            source.Play();
            // unscaledTime keeps the cooldown running when the game's time scale changes.
            nextGlobalVoiceAllowedAt = Time.unscaledTime + line_delay;
        }
    }
    
}
