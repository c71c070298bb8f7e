/*
 * Pairs an instantiated voice list with the asset bundle it was loaded from.
 */
namespace RaidBattleVoice
{
  public class VoiceCollection
  {
    public VoiceList voiceList;
    public ASSET voiceAsset = default (ASSET);

    public VoiceCollection()
    {
    }
  }
}
