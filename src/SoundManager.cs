/*
 * Manages game audio on one object that persists across scenes. Awake adds a looping BGM source,
 * an SE source and a voice source. Every frame, Update copies the shared SoundVolume onto these
 * and onto each per-index SE source. SE clips are cached in a 56-slot array filled in
 * SurfDef.SE_FILENAMES order by LoadSound, or one at a time by PlaySE. BGM is loaded on request
 * from an asset bundle or Resources, and it is swapped only when the clip name differs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds raw levels that Update scales per channel, with one mute flag for every source.
/// </summary>
[System.Serializable]
public class SoundVolume
{
	public bool Mute = false;
	public float BGM_VALUE = 1.0f;
	public float SE_VALUE = 1.0f;
	public float VO_VALUE = 1.0f;

	/// <summary>
	/// Restores full level on all channels and unmutes.
	/// </summary>
	public void Init()
	{
		BGM_VALUE = 1.0f;
		SE_VALUE = 1.0f;
		VO_VALUE = 1.0f;
		Mute = false;
	}
}

public class SoundManager : MonoBehaviour
{
	public delegate void Callback();

	/// <summary>
	/// Resources path prefix for clips not loaded from bundles.
	/// </summary>
	public const string PATH_SOUND = "Sound/";

	public bool isSoundLoaded = false;
	public SoundVolume volume = new SoundVolume();

	public AudioSource BGMsource { get; private set; }      //ＢＧＭ再生用
	public AudioSource SEsource  { get; private set; }      //ＳＥ再生用
	public AudioSource VOsource  { get; private set;}       //Voice再生用

	/// <summary>
	/// Used only by UnloadSe as the number of leading cache slots it clears.
	/// </summary>
	public const int MAX_SE = 2;
	/// <summary>
	/// One dedicated source per SE index for non-one-shot plays, so each can be stopped on its own.
	/// </summary>
	private Dictionary<int, AudioSource> SEsources = new Dictionary<int, AudioSource>();
	/// <summary>
	/// Slot i holds the clip for SE_FILENAMES[i]. initSEData writes slots by list position.
	/// </summary>
	private AudioClip[] SE  = new AudioClip[ 56 ];		// 音源リスト

	/// <summary>
	/// Stays at -1 until the first fade-out stores the BGM level.
	/// </summary>
	public float fadeVolBackupBGM = -1.0f;

	public AudioClip GetSE( int seid )
    {
        // Performs no range check, so seid must be from 0 to 55.
        return SE[seid];
    }

	public IEnumerator LoadSound(Callback onFinished = null)
	{
		// Counts as loaded only when every slot is filled. In that case the callback runs at once,
		// without a frame wait.
		bool bLoaded = true;
		foreach( AudioClip se in SE )
		{
			if( se == null )
			{
				bLoaded = false;
			}
		}
		if( bLoaded )
		{
			// もう取得済みならその場で処理を返さなければならない
			if (onFinished != null)
			{
				onFinished();
			}
			yield break;
		}

		List<string> seList = new List<string>();
		foreach( string temp in SurfDef.SE_FILENAMES )
		{
            seList.Add( temp );
        }

        yield return initSEData(seList);
        if (onFinished != null)
        {
            onFinished();
        }
	}

	// プレハブ生成時に実行
	void Awake()
	{
		DontDestroyOnLoad (gameObject);		//画面遷移でデストロイしない

		BGMsource = gameObject.AddComponent < AudioSource >();
		BGMsource.loop = true;

		SEsource  = gameObject.AddComponent < AudioSource >();
		VOsource  = gameObject.AddComponent < AudioSource >();
	}

	// 通常のSE読み込み
	public IEnumerator initSEData( List<string> filepath )
	{
        // Every file gets an entry for the "sound_se" bundle. A repeated file name would throw
        // from Add.
        Dictionary<string, ASSET> Assets = new Dictionary<string, ASSET>();
        int nCount = 0;
        foreach (string fname in filepath)
        {
            ASSET asset;
            asset.bundleName = "sound_se";
            asset.name = fname;
            asset.afterLoadCallBack = null;
            Assets.Add(fname, asset);
        }

		foreach (string fname in filepath)
		{
            if (SurfDef.NO_BUNDLE_SE_FILENAMES.Contains(fname))
            {
                SE[nCount] = Resources.Load<AudioClip>(PATH_SOUND + fname);
            }
            else
            {
                // The lambda captures nCount itself. Because the loop increments only after the
                // download yield returns, the callback must run before that to fill the right
                // slot.
                yield return AssetLoader.Instance.DownloadCoroutine<AudioClip>(Assets[fname].bundleName,
                                                                           Assets[fname].name,
                                                                           (temp) =>
                                                                           {
                    SE[nCount] = temp;
                });		//SEの読み込み完了
            }
					
			nCount ++;
		}
		yield return 0;
	}	

	
	public void initBGMData()
	{
		// Defaults to half level. A stored value below zero keeps the default.
		float bgmVol = 0.5f;
		float seVol = 0.5f;
		float voiceVol = 0.5f;
		
		// Despite the method's name, the keys at indexes 4, 5 and 6 set BGM, SE and voice levels
		// in that order.
		if( EncryptPlayerPrefs.GetFloat(SurfDef.PLAYER_PREFS_NAME[4]) >=0.0f )
		{
			bgmVol = EncryptPlayerPrefs.GetFloat(SurfDef.PLAYER_PREFS_NAME[4]);
		}
		if( EncryptPlayerPrefs.GetFloat(SurfDef.PLAYER_PREFS_NAME[5]) >=0.0f )
		{
			seVol = EncryptPlayerPrefs.GetFloat(SurfDef.PLAYER_PREFS_NAME[5]);
		}
		if( EncryptPlayerPrefs.GetFloat(SurfDef.PLAYER_PREFS_NAME[6]) >=0.0f )
		{
			voiceVol = EncryptPlayerPrefs.GetFloat(SurfDef.PLAYER_PREFS_NAME[6]);
		}
		volumeBgmSet(bgmVol);
		volumeSeSet(seVol);
		volumeVoSet(voiceVol);

	}

	void Update(){
		//-------------------------------------
		//bgmVol値による音量の調整
		BGMsource.mute		= volume.Mute;
		// BGM and SE are scaled by 0.3 and voice by 1.0. A BGM_VALUE of 0.5 gives a source volume
		// of 0.15.
		BGMsource.volume	= volume.BGM_VALUE * 0.3f;
		//seVol
		SEsource.mute		= volume.Mute;
		SEsource.volume		= volume.SE_VALUE * 0.3f;
		//voiceVol
		VOsource.mute		= volume.Mute;
		VOsource.volume		= volume.VO_VALUE * 1.0f;

		foreach( AudioSource a in SEsources.Values )
		{
			a.mute		= volume.Mute;
			a.volume	= volume.SE_VALUE * 0.3f;
		}
	}

	public void PlayBGM(int index)
	{
        ASSET asset  = new ASSET();
		// The bundle name is the lowercased file name, and the asset name keeps the original case.
		asset.bundleName = SurfDef.BGM_FILENAMES[index].ToLower();
		asset.name = SurfDef.BGM_FILENAMES[index];
		StartCoroutine ( LoadPlayBGM(asset) );
    }
	
    // Assetloader対応バージョン
	public void PlayBGM(string abFileName)
	{
        if (string.IsNullOrEmpty(abFileName))
        {
            return;
        }
        ASSET asset = new ASSET();
        asset.bundleName = abFileName.ToLower();
        asset.name = abFileName;
        StartCoroutine(LoadPlayBGM(asset));
    }

	public IEnumerator LoadPlayBGM(ASSET asset)
	{
		AudioClip temp = null;

		// Files listed in NO_BUNDLE_BGM_FILENAMES are loaded from Resources under Sound/. All
		// others are downloaded.
		if (!SurfDef.NO_BUNDLE_BGM_FILENAMES.Contains( asset.name))
        {
			yield return AssetLoader.Instance.DownloadCoroutine<AudioClip>( asset.bundleName, asset.name,
				(AudioClip obj)=>
				{
					temp = obj;
				}
			);		//BGMの取得のみ行う。
		}
		else
		{
			temp = Resources.Load<AudioClip>(PATH_SOUND + asset.name);
		}

		isSoundLoaded = true;	//サウンド読み込みオッケーサイン

        // Requesting the track already playing leaves it running without a restart.
        if (BGMsource.clip != null && BGMsource.clip.name == temp.name)
        {
            // 再生中のものと同じ場合は何もしない
            yield break;
        }

        BGMsource.Stop();
        BGMsource.clip = temp;
        BGMsource.Play();

		yield return null;
    }

	public void StopBGM()
	{
		BGMsource.Stop ();
		// Clearing the clip means the next LoadPlayBGM always restarts, even for the same name.
		BGMsource.clip = null;
	}

	// 数値でフェードアウトさせる命令を出す（永続的）
	public IEnumerator FadeOutStopBgm()
	{
		float tmp_fade_speed = 0.7f;

		fadeVolBackupBGM = volume.BGM_VALUE;	// バックアップをとっておく

		while (true)
		{
			// The level drops by 0.7 per second. From 1.0 the fade takes about 1.4 seconds, and
			// from 0.5 about 0.7.
			volume.BGM_VALUE -= Time.deltaTime * tmp_fade_speed;
			
			if ( volume.BGM_VALUE <= 0.0f ){
				volume.BGM_VALUE = 0.0f;
				break;
			}

			yield return 0;
		}
		StopBGM ();
		// Restoring the level after stopping lets the next track play at the earlier volume.
		volume.BGM_VALUE = fadeVolBackupBGM;	//値を戻しておく
	}

	public void UnloadBgm()
	{
		StopBGM();
		// BGMsource is kept; StopBGM has dropped its clip, so the unload below can free it.
		Resources.UnloadUnusedAssets();
    }

	public float volumeBgmGet(){
		return volume.BGM_VALUE;
	}
	public void volumeBgmSet( float vol ){
		volume.BGM_VALUE = vol;
	}


	// 遅延再生
	public void DelayPlaySE(SurfDef.SE se, float fDelay,bool bOneShot=true, GameObject playObj=null)
	{
		StartCoroutine( DelayPlay(se,fDelay,bOneShot, playObj) );
	}

	private IEnumerator DelayPlay(SurfDef.SE se, float fDelay, bool bOneShot, GameObject playObj)
	{
		yield return new WaitForSeconds( fDelay );
		// Skips the sound when playObj was given and is inactive by the time the delay ends.
		if (playObj != null && playObj.activeInHierarchy == false)
		{
			yield break;
		}
		PlaySE( se,bOneShot);
	}

    // SEのenum用関数
    public void PlaySE(SurfDef.SE se, bool bOneShot=true)
    {
        PlaySE((int)se, bOneShot);
    }

	// SEの再生
	public void PlaySE(int index, bool bOneShot=true){
        // Indexes outside the cache are ignored.
        if (0 > index || SE.Length <= index)
        {
		    return;
        }

		if( bOneShot )
		{	
			if( SE[index] )
			{
				SEsource.PlayOneShot(SE[ index ]);
			}
			else
			{
				// A missing clip is loaded from Resources on first use and cached for later calls.
				AudioClip clip = Resources.Load<AudioClip>( PATH_SOUND + SurfDef.SE_FILENAMES[index] );
				SE[index] = clip;
				SEsource.PlayOneShot(clip);
			}
		}
		else
		{
			// Non-one-shot sounds get one source per index, created on first use and replayed
			// afterwards.
			if( !SEsources.ContainsKey(index) )
			{
				// なければ作る
				AudioSource source = gameObject.AddComponent< AudioSource >();
				source.clip = null; // GCさせる
				source.clip = SE[ index ];
				if( source.clip == null )
				{
					source.clip = Resources.Load<AudioClip>( PATH_SOUND +SurfDef.SE_FILENAMES[index] );
				}

                source.Play();
				SEsources.Add(index, source );
			}
			else
			{
				// すでにあれば鳴らすだけでいい
				SEsources[index].Play();
			}
		}
	}

	// 自由な時間でSEを再生する
	//DelayPlayにしてもいいが、処理がややこしくなって、タップタップで発火しない可能性がある
	public IEnumerator DelayPlay( AudioClip clip, float fDelay, bool bVoice=false ,float volume=1f)
	{
		yield return new WaitForSeconds( fDelay );

		PlaySE(clip,bVoice,volume);
	}
	public void DelayPlaySE(AudioClip clip, float fDelay, bool bVoice=false)
	{
		StartCoroutine( DelayPlay(clip, fDelay, bVoice) );
	}
	public void PlaySE(AudioClip clip, bool bVoice=false, float volume=1f)
	{
		if( bVoice )
		{	//ヴォイスはvoice再生
			// A voice replaces the voice source's clip, so a new voice cuts off the previous one.
			// SEs play as one-shots and can overlap.
			VOsource.clip = clip;
			VOsource.Play ();
		}
		else
		{
			SEsource.PlayOneShot( clip, volume);
		}
	}

	public IEnumerator DelayPlayOnShot(AudioClip clip, float delay, bool bVoice, float volume=1f )
	{
		yield return new WaitForSeconds(delay);

		PlayOnShot(clip, bVoice, volume);
	}
	public void PlayOnShot(AudioClip clip, bool bVoice=false, float volume=1.0f)
	{
		if( bVoice )
		{	//ヴォイスはvoice再生
			// Unlike PlaySE, voices here also play as one-shots and can overlap.
			VOsource.PlayOneShot(clip, volume);
		}
		else
		{
			SEsource.PlayOneShot(clip, volume);
		}
	}

	public void StopVOAll()
	{
		//ベタだが、これで止まる
		VOsource.Stop();
	}

    // SEの番号からキャッシュを読む
    public AudioClip getSEClip(SurfDef.SE seIndex)
    {
        if (SE.Length < (int)seIndex || SE[(int)seIndex] == null)
        {
            // An empty slot returns null.
            return null;
        }   
        return SE[(int)seIndex];
    }

	// すべてのSEを止める
	public void StopSEAll()
	{
		// Destroyed sources are dropped from the dictionary, so the next non-one-shot play creates
		// a new one.
		SEsource.Stop ();	//放置ＳＥが鳴ることがあるのでそれを一応止める
		foreach( AudioSource a in SEsources.Values)
		{
			a.Stop();
			Destroy( a );
		}
		SEsources.Clear();
	}

    // 特定のSEだけ止める
    public void StopSE(SurfDef.SE index)
    {
        StopSE((int)index);
    }

    public void StopSE( int index )
    {
        if (0 > index || SE.Length <= index)
        {
            return;
        }

        //止める。　基本ループでないすで鳴るのは続けて鳴らす場合ぐらいなので止めておく
        if( SEsources.ContainsKey( index ) )
        {
            Destroy( SEsources[index] );
            SEsources.Remove(index);
        }
    }


	// あと始末
	public void UnloadSe()
	{
        StopSEAll();
		// Once slots are emptied, LoadSound no longer finds all slots filled and reloads the whole
		// list.
		for( int i=0; i<MAX_SE; i++){
			SE[i]=null;
		}
		Resources.UnloadUnusedAssets();
    }

	// ボリューム取得
	public float volumeSeGet()
	{
		return volume.SE_VALUE;
	}
	
	// ボリュームセット
	public void volumeSeSet( float vol )
	{
		volume.SE_VALUE = vol;
	}

	public float volumeVoGet()
	{
		return volume.VO_VALUE;
	}
	public void volumeVoSet( float vol )
	{
		volume.VO_VALUE = vol;
	}
}
