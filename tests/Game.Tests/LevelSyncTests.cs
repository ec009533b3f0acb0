/*
 * Uploads a new player level and then synchronizes to check that the level comes back. A device is
 * authorized first, and both protocols are initialised with "PLAYER". After each call the loop
 * runs so the request can complete before its success event is checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelSyncTests : TestWorld
{
  [Fact]
  public void UploadedPlayerLevelComesBackInTheNextSynchronization()
  {
    new GameSparkAuthentication().AuthorizeDevice("Ann");
    EngineLoop.Run(0.5f);

    LevelData level = new LevelData();
    level.informationData.name = "Ann's circus";
    level.informationData.modificationDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
    LevelUploadProtocol upload = new LevelUploadProtocol();
    upload.Init("PLAYER");
    LevelData uploaded = null;
    // The success event hands back the very object that was uploaded.
    upload.OnLevelUploadedSuccesfully += l => uploaded = l;
    upload.UploadLevelData(level);
    EngineLoop.Run(1f);

    Assert.Same(level, uploaded);
    // The upload assigns the PLAYER_LEVEL_ identifier to the object that was passed in.
    Assert.StartsWith("PLAYER_LEVEL_", level.identifier);

    LevelsSynchronizationProtocol sync = new LevelsSynchronizationProtocol();
    sync.Init("PLAYER");
    List<LevelData> downloaded = null;
    // Copies the levels into a list as soon as the event fires.
    sync.OnLevelsSynchronizationTerminatedSuccesfully += levels => downloaded = new List<LevelData>(levels);
    sync.Execute();
    EngineLoop.Run(1f);

    LevelData received = Assert.Single(downloaded);
    Assert.Equal(level.identifier, received.identifier);
    Assert.Equal("Ann's circus", received.informationData.name);
    // The synchronized level is also kept in the protocol's archive under its identifier.
    Assert.Equal("Ann's circus", sync.levelsArchive.Load(level.identifier).informationData.name);
  }
}
