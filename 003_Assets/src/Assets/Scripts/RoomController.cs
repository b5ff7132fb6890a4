/*
 * Runs the room's per-frame state machine. In the three live modes it first advances a
 * once-per-second random-script and comment-feed tick. It then reads its settings from PlayerPrefs
 * and ticks the image, scene and sticker list controllers. Until isInit is set, it waits for the
 * material download and the scene list, then picks the first view. After that it dispatches on the
 * pageStatus string, and cases hand off to each other by calling ViewSwitch with the next case's
 * name, for example voiceDownload or lipvideoDownload, then prepareUnit, then export or live
 * start. Playback cases keep millisecond clocks and row indexes into voice lists, and the rows
 * advance inside speaker callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Proyecto26;
using Newtonsoft.Json;
using RenderHeads.Media.AVProMovieCapture;
using DG.Tweening;

public partial class RoomController : IDisposable
{
    /// <summary>
    /// Every timer here grows by Time.deltaTime on each call, so this is meant to run once per
    /// frame. Each bare return below ends the whole call for that frame, not just the current case,
    /// so later work such as the animation and subtitle updates is skipped too.
    /// </summary>
    public void Update()
    {
        // This tick is checked before the isInit test, so it also runs during loading whenever
        // pageStatus is one of the three live modes and RandomScriptController reports Status
        // true.
        if (pageStatus == "living" || pageStatus == "realtimeLiving" || pageStatus == "live2dDriver")
        {
            if (RandomScriptController.Instance.Status)
            {
                // randomScriptTime gathers seconds and randomTotalTime counts whole ticks. At 60
                // fps about 60 frames of roughly 0.0167 s bring randomScriptTime to 1. It is then
                // reset to 0, which drops the small overshoot, and randomTotalTime goes from, say,
                // 4 to 5, so both queries receive 5.
                randomScriptTime += Time.deltaTime;
                if (randomScriptTime >= 1)
                {
                    randomScriptTime = 0;
                    randomTotalTime++;
                    RandomScriptController.Instance.randomScriptQuery(randomTotalTime);
                    // 评论feed流检查
                    RandomScriptController.Instance.CommentNoticeQuery(randomTotalTime);
                }
            }
            
        }
        // These settings are read again on every call, so a value stored by another part of the
        // program takes effect on the next frame. api_takeover, living and videoPreview choose the
        // branches below.
        int api_takeover = PlayerPrefs.GetInt("api_takeover");
        int export_video_flag = PlayerPrefs.GetInt("export_video");
        int living = PlayerPrefs.GetInt("living");
        int videoPreview = PlayerPrefs.GetInt("video_preview");
        PlayerPrefs.GetInt("studio_version");
        string studio_id = PlayerPrefs.GetString("studio_id");
        // The three list controllers are ticked before the init check, so they also keep working
        // while the loading screen is up. SceneListController.IsInit is read right after this.
        ImgBgListController.Instance.Update();
        SceneListController.Instance.Update();
        StickerController.Instance.Update();
        
        // Init phase: it waits until the downloader has finished and the scene list is ready.
        // After that isInit stays true, and every later call goes to the switch in the else branch
        // instead.
        if (!isInit)
        {
            // sceneListInit only latches to true here and is never cleared in this method, so a
            // later false IsInit does not undo it.
            if (SceneListController.Instance.IsInit)
            {
                sceneListInit = true;
            }
            // On a cloud server a failed material download stops initialization. The failure is
            // reported once, and the reply switches to the cloudrender view. Until that happens,
            // every call returns early here, so nothing else in the init phase runs.
            if (CommonUtil.CloudServer && downloaderWidget.Failed)
            {
                // 失败只上报一次, 等回复切换页面
                if (downloadFailReported)
                {
                    return;
                }
                // The flag is set before the request is sent, so frames that arrive while the
                // request is pending return at the check above instead of reporting again.
                downloadFailReported = true;
                CloudSrv.processRenderData(PlayerPrefs.GetString("system_uuid"), "fail", studio_id, "", "素材下载失败", (ResponseHelper res) =>
                {
                    Debug.Log("processRenderData fail:" + res.Text);
                    MainContainer.Instance.viewSwitch("cloudrender");
                });
                return;
            }
            // While the download runs, the widget is advanced here and the loading text shows its
            // progress with one decimal place. For example, Progress 37.84 is shown as "37.8%".
            if (!downloaderWidget.Finised)
            {
                downloaderWidget.Update();
                Singleton<EventManager>.Instance.Send("UIBaseEvent", UIBaseEventType.LoadingTextUpdate, UILocalization.GetLocalText("素材初始化:") + String.Format("{0:0.0}", downloaderWidget.Progress) + "%");
                // The loading button is hidden for a realtime live room and shown in every other
                // case.
                if (realtimeLiving)
                {
                    Singleton<EventManager>.Instance.Send("UIBaseEvent", UIBaseEventType.LoadingBtnSH, false);
                }
                else
                {
                    Singleton<EventManager>.Instance.Send("UIBaseEvent", UIBaseEventType.LoadingBtnSH, true);
                }
            }
            else
            if(!sceneListInit)
            {
                // Downloads are done but the scene list is not ready yet, so only the loading text
                // changes, and the check runs again on the next frame.
                Singleton<EventManager>.Instance.Send("UIBaseEvent", UIBaseEventType.LoadingTextUpdate, "场景初始化...");
            }
            else if (sceneListInit && downloaderWidget.Finised)
            {

                // Completion step: the loading screen closes and isInit is set, so this block runs
                // once. The steps below still run on this same frame.
                CommonUtil.LogInfo("RoomController初始化完成");
                Loading.Close();
                isInit = true;
                // The cloud-server failure case already returned above, so a failure that reaches
                // here does not stop the room. The failed URLs are listed one per line in a
                // dialog, and the room continues with whatever was downloaded.
                if (downloaderWidget.Failed)
                {
                    string descStr = UILocalization.GetLocalText("以下内容下载失败,可能会影响执行:") + "\n";
                    foreach (string url in downloaderWidget.FailUrls)
                    {
                        descStr += url + "\n";
                    }
                    CommonUtil.LogError("RoomController 1845: " + descStr);
                    Toast.ShowDialog("下载失败", descStr, false);
                }

                // Stores the current studio_id under room_material_downloaded once the material
                // step is finished.
                PlayerPrefs.SetString("room_material_downloaded", studio_id);
                // The first scene is selected before any of the view switches below, so every
                // following view starts from it.
                SceneListController.Instance.selectFirstScene();
                // When livingPlay is false, a realtime room switches to realtimeLiving unless
                // realtimeInitCancel is set. Otherwise, an api_takeover of 1 starts the cloud
                // live. If neither applies, no view switch happens here.
                if (!livingPlay)
                {
                    if (realtimeLiving)
                    {
                        if (!realtimeInitCancel)
                        {
                            ViewSwitch("realtimeLiving");
                        }
                    } else if (api_takeover == 1)
                    {
                        CloudStartLive();
                    }
                }
                // On a cloud server, video export is started after init whatever the branches
                // above did.
                if (CommonUtil.CloudServer)
                {
                    ServerVideoExport();
                } 
                
            }
        }
        else
        {
            // After init, LiveController is updated on every frame in which its
            // RealtimeStatusCheck is set. This runs before, and independently of, the pageStatus
            // case.
            if (LiveController.Instance.RealtimeStatusCheck)
            {
                LiveController.Instance.Update();
            }
            switch (pageStatus)
            {
                // Periodic screen capture needs three things: at least 5 seconds on
                // screenShotIntervalTime, a positive UnitSrv.LatestUpdate, and a LatestUpdate
                // strictly earlier than the current Unix second. An open popup resets the timer on
                // every frame, so a capture can only come 5 seconds after the popup closes. Both
                // values are reset to 0, so the next capture waits for a new LatestUpdate.
                case "main":
                    // Current time as Unix seconds, built from UTC so it compares directly with
                    // UnitSrv.LatestUpdate.
                    long now = new DateTimeOffset(System.DateTime.UtcNow).ToUnixTimeSeconds();
                    if (MainContainer.Instance.PopupShowing)
                    {
                        screenShotIntervalTime = 0;
                    }
                    if (screenShotIntervalTime >= 5 && UnitSrv.LatestUpdate < now && UnitSrv.LatestUpdate > 0)
                    {
                        screenShotIntervalTime = 0;
                        UnitSrv.LatestUpdate = 0;
                        // The coroutine is started by name, so MainContainer must have a coroutine
                        // method called ScreenCapture. The break skips adding this frame's delta,
                        // so the timer restarts from exactly 0.
                        MainContainer.Instance.StartCoroutine("ScreenCapture");
                        break;
                    }
                    screenShotIntervalTime += Time.deltaTime;
                    break;
                // Every 3 seconds createBeforCheck runs. It gets the stored page_id only when
                // video_preview is 2, and an empty string otherwise.
                case "voiceCheck":
                    createBeforCheckTime += Time.deltaTime;
                    if (createBeforCheckTime >= 3)
                    {
                        createBeforCheckTime = 0;
                        if (videoPreview == 2)
                        {
                            string page_id = PlayerPrefs.GetString("page_id");
                            createBeforCheck(page_id);
                        }
                        else
                        {
                            createBeforCheck("");
                        }
                    }
                    break;
                // This case waits until the downloader reports both Finised and Started, so an
                // idle widget that has never started is not taken as done. It then branches on
                // video_preview first and only falls back to the living flag when video_preview
                // matches none of 1, 2, 3 or 11.
                case "voiceDownload":
                    CommonUtil.LogDebug("pageStatus:" + pageStatus + "finised:" + downloaderWidget.Finised.ToString() + "started:" + downloaderWidget.Started.ToString());
                    if (downloaderWidget.Finised && downloaderWidget.Started)
                    {
                        // A partial failure is only reported in a dialog; the flow below still
                        // runs with whatever audio was downloaded.
                        if (downloaderWidget.Failed)
                        {
                            string descStr = UILocalization.GetLocalText("以下内容下载失败,可能会影响执行:") + "\n";
                            foreach (string url in downloaderWidget.FailUrls)
                            {
                                descStr += url + "\n";
                            }
                            
                            CommonUtil.LogError("RoomController 1940: " + descStr);
                            Toast.ShowDialog("下载失败", descStr, false);
                        }
                        // For video_preview 11 the loading overlay is left open. For every other
                        // value it closes here.
                        if (videoPreview != 11)
                        {
                            Loading.Close();
                        }
                        // voiceCount and voiceFinished are set before any branch runs, so every
                        // path below sees the same values.
                        voiceCount = 0;
                        voiceFinished = 2;
                        if (videoPreview == 1 || videoPreview == 2 )
                        {
                            previewStart();
                        }
                        else if (videoPreview == 3)
                        {
                            // Export is refused while UnitSrv.UnitAttrChangeList still has
                            // entries. The room returns to main, and the return ends this frame's
                            // Update.
                            if (UnitSrv.UnitAttrChangeList.Count > 0)
                            {
                                Loading.Close();
                                Toast.ShowDialog("错误", "有网络请求未完成，请稍后再试");
                                ViewSwitch("main");
                                return;
                            }
                            // 更新PC端为导出视频状态
                            StudioSrv.updateStudioStatus(studio_id, "1", (ResponseHelper response) =>
                            {
                                // These checks run in the updateStudioStatus reply. A non-200
                                // response or a non-zero code only shows a dialog and leaves the
                                // local cache alone. On success, the studio's entry in
                                // StudioSrv.studioStatus is set to "1", whether by overwriting or
                                // by inserting.
                                if (response.StatusCode != 200)
                                {
                                    Toast.ShowDialog("网络错误", "请检查网络");
                                    return;
                                }

                                ResultData resObj = JsonUtility.FromJson<ResultData>(response.Text);
                                if (resObj.code != 0)
                                {
                                    Toast.ShowDialog("系统错误", resObj.message);
                                    return;
                                }

                                if (StudioSrv.studioStatus.ContainsKey(studio_id))
                                {
                                    StudioSrv.studioStatus[studio_id] = "1";
                                }
                                else
                                {
                                    StudioSrv.studioStatus.Add(studio_id, "1");
                                }
                            });
                            // The view switches to videoGenerating right after the request is
                            // sent, without waiting for the reply. A failed update therefore shows
                            // its dialog while the generating view is already active.
                            Loading.Close();
                            ViewSwitch("videoGenerating");
                        }
                        else if (videoPreview == 11)
                        {
                            LiveController.Instance.realtimeCreate();
                        }
                        else if (living == 1)
                        {
                            // Logs the scene controller's digital-human unit as JSON before
                            // choosing the living path.
                            Debug.Log("voiceDownload: " + $"aihumanUnit:{JsonUtility.ToJson(SceneListController.Instance.aihumanUnit)}");
                            
                            // The unit is looked up only when AihumanId is non-empty. If it is
                            // null, or its mat_type is "0" or empty, the room closes loading,
                            // shows the success tip and goes to main. Otherwise lip-sync videos
                            // must be downloaded first.
                            UnitData aiHumanUnit = null;
                            if (SceneListController.Instance.AihumanId != "")
                            {
                                aiHumanUnit = UnitSrv.getUnit(SceneListController.Instance.AihumanId);
                            }
                            if (aiHumanUnit == null || aiHumanUnit.attr.mat_type == "0" || aiHumanUnit.attr.mat_type == "")
                            {
                                Loading.Close();
                                MainContainer.Instance.liveCreateTipToggle(true, "直播创建成功", "liveCreateSuccess");
                                ViewSwitch("main");
                            }
                            else
                            {
                                // The action passed to Loading.Show resets the current downloader
                                // and returns to main. When living is 1, it also sends an end
                                // notice over the websocket and, on a cloud live server, reports
                                // livingOpenStatus "15". When that action fires is decided by
                                // Loading.
                                Loading.Show("视频资源下载:0%", () => {
                                    downloaderWidget.Init();
                                    ViewSwitch("main");

                                    int living = PlayerPrefs.GetInt("living");
                                    // The end notice is only sent when the websocket is connected
                                    // and living is 1. Its studio_id and token come from
                                    // PlayerPrefs, with action "end" and status "1".
                                    if (MainContainer.Instance.BestHttpWs.getWebSocket() && living == 1)
                                    {
                                        WebsocketStruct requestParam = new WebsocketStruct();
                                        requestParam.cmd = "studio.callbackNotice";
    
                                        WebsocketStructData requestParamData = new WebsocketStructData();
                                        requestParamData.studio_id = PlayerPrefs.GetString("studio_id");
                                        requestParamData.action = "end";
                                        requestParamData.token = PlayerPrefs.GetString("token");
                                        requestParamData.status = "1";
                                        requestParam.data = requestParamData;
                                        MainContainer.Instance.BestHttpWs.send(requestParam);
                                    }
                                    if (CommonUtil.CloudServerLive && living == 1)
                                    {
                                        CloudSrv.livingOpenStatus(PlayerPrefs.GetString("studio_id"), "15", (ResponseHelper res) =>
                                        {
                                            CommonUtil.LogInfo("CloudServerLive.livingOpenStatus: " + res.Text);
                                        });
                                    }
                                });
                                // On success a new DownloaderWidget replaces the old one, and each
                                // returned item is queued to
                                // persistentDataPath/lipvideocache/<studio_id>/<page_id>.mp4. For
                                // example, studio "s1" and page "p7" give
                                // .../lipvideocache/s1/p7.mp4. The download then starts, and the
                                // livingVideoDownload case polls it.
                                StudioSrv.getLipSyncVideo(studio_id, (ResponseHelper response) =>
                                {
                                    CommonUtil.LogInfo("getLipSyncVideo result: " + response.Text);
                                    // The reply body is parsed with JsonUtility into an array of
                                    // LipVideoData, and each entry is then queued for download.
                                    ResultData<LipVideoData[]> resObj = JsonUtility.FromJson<ResultData<LipVideoData[]>>(response.Text);

                                    downloaderWidget = new DownloaderWidget();
                                    foreach (LipVideoData item in resObj.data)
                                    {
                                        string lipVideoCacheUrl = Application.persistentDataPath + "/lipvideocache/" + studio_id + "/" + item.page_id + ".mp4";
                                        downloaderWidget.SetDownload("", item.final_output2, lipVideoCacheUrl, item.size);
                                    }
                                    downloaderWidget.StartDownload();
                                    ViewSwitch("livingVideoDownload");
                                },() => {
                                    if (CommonUtil.CloudServer)
                                    {
                                        MainContainer.Instance.viewSwitch("cloudrender");
                                    }
                                    else if (CommonUtil.CloudServerLive && living == 1)
                                    {
                                        CloudSrv.livingOpenStatus(PlayerPrefs.GetString("studio_id"), "15", (ResponseHelper res) =>
                                        {
                                            CommonUtil.LogInfo("CloudServerLive.livingOpenStatus: " + res.Text);
                                            MainContainer.Instance.viewSwitch("cloudserverlive");
                                        });
                                    }
                                    else
                                    {
                                        Toast.ShowDialog("网络错误", "网络连接异常，需重新进入直播间", false, 
                                        () => {
                                            MainContainer.Instance.viewSwitch("liveDetail");

                                            int living = PlayerPrefs.GetInt("living");
                                            if (MainContainer.Instance.BestHttpWs.getWebSocket() && living == 1)
                                            {
                                                WebsocketStruct requestParam = new WebsocketStruct();
                                                requestParam.cmd = "studio.callbackNotice";
            
                                                WebsocketStructData requestParamData = new WebsocketStructData();
                                                requestParamData.studio_id = PlayerPrefs.GetString("studio_id");
                                                requestParamData.action = "end";
                                                requestParamData.token = PlayerPrefs.GetString("token");
                                                requestParamData.status = "1";
                                                requestParam.data = requestParamData;
                                                MainContainer.Instance.BestHttpWs.send(requestParam);
                                            }
                                        }, null);
                                    }
                                },false);
                                // The room sits in main while getLipSyncVideo is pending. The
                                // success callback later moves it on to livingVideoDownload.
                                ViewSwitch("main");
                            }
                        }
                    }
                    else
                    {
                        // Until the voice download finishes, the widget is advanced on every frame
                        // and the loading text shows audio progress with one decimal place.
                        downloaderWidget.Update();
                        Singleton<EventManager>.Instance.Send("UIBaseEvent", UIBaseEventType.LoadingTextUpdate, UILocalization.GetLocalText("音频资源下载:") + String.Format("{0:0.0}", downloaderWidget.Progress) + "%");
                    }
                    break;
                // preparedUnit is cleared on every frame in this state. Only the scene-list
                // callback below sets it again, so prepareUnit cannot act on stale units.
                case "lipvideoDownload":
                    preparedUnit = false;
                    // Once the videos are downloaded, the scene list is fetched and turned into
                    // cumulative end times. For example, voice_duration values "3.5", "2" and
                    // "4.25" give durationList [3.5, 5.5, 9.75], with the matching ids in
                    // sceneIdList. videoExporting uses these as its scene switch points.
                    if (downloaderWidget.Finised && downloaderWidget.Started)
                    {
                        if (downloaderWidget.Failed)
                        {
                            string descStr = UILocalization.GetLocalText("以下内容下载失败,可能会影响执行:") + "\n";
                            foreach (string url in downloaderWidget.FailUrls)
                            {
                                descStr += url + "\n";
                            }
                            CommonUtil.LogError("RoomController 2096: " + descStr);
                            Toast.ShowDialog("下载失败", descStr, false);
                        }
                        voiceCount = 0;
                        StudioSrv.getSceneList(PlayerPrefs.GetString("studio_id"), (SceneData[] sceneList) =>
                        {
                            durationList = new List<float>();
                            sceneIdList = new List<string>();
                            float totalTime = 0;
                            foreach (SceneData item in sceneList)
                            {
                                CommonUtil.LogInfo("====== lipvideoDownload id:" +item.id+ ",voice_duration:" + item.voice_duration + ",content:" + item.content + " ======");
                                // voice_duration must parse as a float under the current culture.
                                // A value that cannot be parsed throws inside this callback, and
                                // the lists stay partly built.
                                totalTime +=  float.Parse(item.voice_duration);
                                durationList.Add(totalTime);
                                sceneIdList.Add(item.id);

                                // Every unit on each page is loaded into the canvas, except units
                                // whose unit_type is "9".
                                var unitList = UnitSrv.PageUnitList[item.id];
                                foreach (string key in unitList.Keys)
                                {
                                    var unit = UnitSrv.getUnit(key);
                                    if (unit.unit_type != "9")
                                    {
                                        UICanvasManagerInit.Instance.LoadModuleData(unit);
                                    }
                                }
                                // preparedUnit is set after each scene, so it becomes true once
                                // any scene has been handled. With an empty scene list it stays
                                // false, and prepareUnit keeps waiting.
                                preparedUnit = true;
                            }
                            CommonUtil.LogInfo("lipvideoDownload totalTime:" + totalTime);
                            // Export state is primed here. finishRecording is cleared,
                            // export_video is stored as 1, and exportTime restarts at 0, so the
                            // scene boundaries in durationList line up with the export clock.
                            finishRecording = false;
                            PlayerPrefs.SetInt("export_video", 1);
                            exportTime = 0;

                            // When video_preview is -10, preparation stops here: loading closes
                            // and the room returns to main without entering prepareUnit.
                            if (videoPreview == -10)
                            {
                                Loading.Close();
                                ViewSwitch("main");
                                return;
                            }
                            ViewSwitch("prepareUnit");
                        }, (int code) =>
                        {
                            // Failure handler for the scene list request. A cloud server goes to
                            // cloudrender; any other setup shows a dialog whose confirm action
                            // opens liveDetail.
                            Loading.Close();
                            if (CommonUtil.CloudServer)
                            {
                                MainContainer.Instance.viewSwitch("cloudrender");
                            }
                            else
                            {
                                Toast.ShowDialog("网络错误", "网络连接异常，需重新进入直播间", false, 
                                () => {
                                    MainContainer.Instance.viewSwitch("liveDetail");
                                }, null);
                            }
                            
                        });
                        // Switching to "none", which has no case in this switch, keeps this block
                        // from running again. The scene list request is therefore sent only once
                        // while it is pending.
                        ViewSwitch("none");
                    }
                    else
                    {
                        // Until the lip videos finish, the widget is advanced and the loading text
                        // shows progress with one decimal place.
                        downloaderWidget.Update();
                        Singleton<EventManager>.Instance.Send("UIBaseEvent", UIBaseEventType.LoadingTextUpdate, UILocalization.GetLocalText("视频资源下载中:") + String.Format("{0:0.0}", downloaderWidget.Progress) + "%");
                    }
                    break;
                // Works like lipvideoDownload, but it also resets totalUnitCount, sets no export
                // flags and always goes to prepareUnit. Its non-cloud failure path also sends the
                // websocket end notice.
                case "livingVideoDownload":
                    preparedUnit = false;
                    if (downloaderWidget.Finised && downloaderWidget.Started)
                    {
                        if (downloaderWidget.Failed)
                        {
                            string descStr = UILocalization.GetLocalText("以下内容下载失败,可能会影响执行:") + "\n";
                            foreach (string url in downloaderWidget.FailUrls)
                            {
                                descStr += url + "\n";
                            }
                            // Failed URLs are listed one per line, but the scene list is still
                            // fetched so the live can start with the videos that did arrive.
                            CommonUtil.LogError("RoomController 2185: " + descStr);
                            Toast.ShowDialog("下载失败", descStr, false);
                        }

                        // Builds the same cumulative durationList and sceneIdList from
                        // voice_duration as the lipvideoDownload case, then loads every unit
                        // except unit_type "9".
                        StudioSrv.getSceneList(PlayerPrefs.GetString("studio_id"), (sceneList) =>
                        {
                            durationList = new List<float>();
                            sceneIdList = new List<string>();
                            float totalTime = 0;
                            totalUnitCount = 0;
                            foreach (SceneData item in sceneList)
                            {
                                CommonUtil.LogInfo("====== livingVideoDownload id:" +item.id+ ",voice_duration:" + item.voice_duration + ",content:" + item.content + " ======");
                                totalTime +=  float.Parse(item.voice_duration);
                                durationList.Add(totalTime);
                                sceneIdList.Add(item.id);

                                var unitList = UnitSrv.PageUnitList[item.id];
                                foreach (string key in unitList.Keys)
                                {
                                    var unit = UnitSrv.getUnit(key);
                                    if (unit.unit_type != "9")
                                    {
                                        UICanvasManagerInit.Instance.LoadModuleData(unit);
                                    }
                                }
                                preparedUnit = true;
                            }
                            CommonUtil.LogInfo("lipvideoDownload totalTime:" + totalTime);
                            ViewSwitch("prepareUnit");
                        }, (code) =>
                        {
                            // On failure outside a cloud server, a connected websocket with living
                            // 1 gets the end notice. Then either a cloud live server reports
                            // livingOpenStatus "15" and goes to cloudserverlive, or a dialog leads
                            // back to liveDetail.
                            Loading.Close();
                            if (CommonUtil.CloudServer)
                            {
                                MainContainer.Instance.viewSwitch("cloudrender");
                            }
                            else
                            {
                                int living = PlayerPrefs.GetInt("living");
                                if (MainContainer.Instance.BestHttpWs.getWebSocket() && living == 1)
                                {
                                    WebsocketStruct requestParam = new WebsocketStruct();
                                    requestParam.cmd = "studio.callbackNotice";

                                    WebsocketStructData requestParamData = new WebsocketStructData();
                                    requestParamData.studio_id = PlayerPrefs.GetString("studio_id");
                                    requestParamData.action = "end";
                                    requestParamData.token = PlayerPrefs.GetString("token");
                                    requestParamData.status = "1";
                                    requestParam.data = requestParamData;
                                    MainContainer.Instance.BestHttpWs.send(requestParam);
                                }
                                if (CommonUtil.CloudServerLive && living == 1)
                                {
                                    CloudSrv.livingOpenStatus(PlayerPrefs.GetString("studio_id"), "15", (ResponseHelper res) =>
                                    {
                                        CommonUtil.LogInfo("CloudServerLive.livingOpenStatus: " + res.Text);
                                        MainContainer.Instance.viewSwitch("cloudserverlive");
                                    });
                                }
                                else
                                {
                                    Toast.ShowDialog("网络错误", "网络连接异常，需重新进入直播间", false, 
                                    () => {
                                        MainContainer.Instance.viewSwitch("liveDetail");
                                    }, null);
                                }
                                
                            }
                            
                        });
                        // Like the lipvideoDownload case, switching to "none" stops this block
                        // from repeating while the scene list request is pending.
                        ViewSwitch("none");
                    }
                    else
                    {
                        downloaderWidget.Update();
                        // Progress is shown here with plain float formatting, so it can carry many
                        // decimals, for example "37.84567%".
                        Singleton<EventManager>.Instance.Send("UIBaseEvent", UIBaseEventType.LoadingTextUpdate, UILocalization.GetLocalText("视频资源下载中:") + downloaderWidget.Progress.ToString() + "%");
                    }
                    break;
                case "prepareUnit":
                    // GameObject.Find has to find this path on every frame spent in this state; if
                    // it is missing, reading .transform throws.
                    int childCount = GameObject.Find("Front_Canvas/BackGround/PlayGameParent").transform.childCount;
                    // Nothing happens until preparedUnit is true. A living room then initializes
                    // the loop mode, selects the first entry of livingSceneList, and picks
                    // startLive or startLive2("live") with the same mat_type test used in
                    // voiceDownload. Any other room runs the video export.
                    if (preparedUnit)
                    {

                        // 直播需要初始化
                        if (living == 1)
                        {
                            livingLoopModeInit();
                            selectLivingScene(livingSceneList[0].id, false);
                            UnitData unitData = null;
                            if (SceneListController.Instance.AihumanId != "")
                            {
                                unitData = UnitSrv.getUnit(SceneListController.Instance.AihumanId);
                            }
                            if (unitData == null || unitData.attr.mat_type == "0" || unitData.attr.mat_type == "")
                            {
                                startLive();
                            }
                            else
                            {
                                startLive2("live");
                            }
                        }
                        else
                        {
                            runExportVideo();
                        }
                    }
                    break;
                case "preview":

                    // The preview clock counts milliseconds, rounded on each frame. A deltaTime of
                    // 0.0167 adds 17, so over many frames the clock can drift slightly from real
                    // time.
                    liveDetalTime += Mathf.RoundToInt(Time.deltaTime * 1000);
                    // The script only moves on when the speaker is neither playing nor loading.
                    // curScriptRow only grows inside the Play callback, so a line is not started
                    // twice.
                    if (!MBSingleton<AudioSpeaker>.Instance.isPlaying && !MBSingleton<AudioSpeaker>.Instance.isLoading)
                    {
                        // Once the rows have run out, the next idle frame resets the row and clock
                        // and stops the preview.
                        if (finishRecording)
                        {
                            curScriptRow = 0;
                            liveDetalTime = 0;
                            
                            
                            StopPreview();
                            break;
                        }
                        else
                        {
                            // The scan skips rows whose window has already passed and plays the
                            // row whose start_time <= clock < end_time. If the clock is still
                            // before that row's start, it returns and waits. For example, with
                            // rows [0,2000) and [2000,3500) and the clock at 2100 on row 1, row 1
                            // plays. At 1800 the scan returns and waits, and at 3600 it skips to
                            // the next row.
                            while (true)
                            {
                                if (curScriptRow < allVoiceList.Count)
                                {
                                    VoiceData vdata = allVoiceList[curScriptRow];
                                    if (liveDetalTime >= vdata.start_time && liveDetalTime < vdata.end_time)
                                    {
                                        // The scene is switched only when the row's page differs
                                        // from lastLivePageId, so lines on the same page keep the
                                        // current scene.
                                        if (lastLivePageId != vdata.page_id)
                                        {
                                            selectLivingScene(vdata.page_id, false);
                                        }
                                        // The callback advances the row. On row 0 it also resets
                                        // the animation clock and queue, so the animations line up
                                        // with the first line.
                                        MBSingleton<AudioSpeaker>.Instance.Play(vdata.store_path, (len) =>
                                        {
                                            CommonUtil.LogInfo($"Preview play:{liveDetalTime},curScriptRow:{curScriptRow},all_bt:{vdata.start_time},all_et:{vdata.end_time},page:{vdata.page_id},content:{vdata.content}");
                                            if (curScriptRow == 0)
                                            {
                                                liveAnimationTime = 0;
                                                GUIAnimationContainer.Instance.animationQueueDataReset();
                                                
                                            }

                                            curScriptRow++;
                                        });

                                        break;
                                    }
                                    else if (liveDetalTime < vdata.end_time)
                                    {
                                        // This return ends the whole frame, so the animation and
                                        // subtitle updates below also wait until the row's start
                                        // time is reached.
                                        return;
                                    }
                                    curScriptRow++;
                                }
                                else
                                {
                                    // Once past the last row, finishRecording is set, and the next
                                    // idle frame stops the preview.
                                    finishRecording = true;
                                    return;
                                }
                            }
                        }
                    }
                    // Animations and subtitles only advance on frames that did not return in the
                    // scan above.
                    liveAnimationTime += Time.deltaTime;
                    GUIAnimationContainer.Instance.liveAnimationQueue(liveAnimationTime);

                    // Subtitles get the clock in seconds, so a liveDetalTime of 2100 becomes 2.1.
                    if (roomInfo.studio_type == 1)//带字幕
                    {
                        Singleton<EventManager>.Instance.Send("UIEventTrigger", UIEventType.Subtitle_Update, liveDetalTime / 1000f);
                    }
                    break;
                // The first 2 seconds are a preparation window. On the first frame, when
                // exportWaitTime is exactly 0, it sends the prepare event and shows loading. The
                // frame that reaches 2 closes loading, sends the start event, starts the capture
                // and falls through to the export clock on that same frame. Earlier frames break
                // out.
                case "videoExporting":
                    if (exportWaitTime < 2f)
                    {
                        if (exportWaitTime == 0)
                        {
                            Singleton<EventManager>.Instance.Send("UIEventTrigger", UIEventType.VideoExportPrepare);
                            Loading.Show("导出准备中...", null);
                        }
                        exportWaitTime += Time.deltaTime;
                        if (exportWaitTime >= 2f)
                        {
                            Loading.Close();
                            Singleton<EventManager>.Instance.Send("UIEventTrigger", UIEventType.VideoExportStart);
                            capture.StartCapture();
                        }
                        else
                        {
                            break;
                        }
                    }
                    // exportTime runs in seconds. When it passes the front cumulative end time,
                    // the next scene is selected and the front of both lists is dropped. For
                    // example, with [3.5, 5.5, 9.75] at 3.52 the second id is selected, leaving
                    // [5.5, 9.75]. At most one boundary is handled per frame.
                    exportTime += Time.deltaTime;
                    if (durationList.Count > 0 && exportTime >= durationList[0])
                    {
                        Debug.Log("====== videoExporting ======");
                        // At the last boundary there is no next scene to select, so only the
                        // entries are removed.
                        if (sceneIdList.Count >= 2)
                        {
                            selectLivingScene(sceneIdList[1]);
                        }
                        sceneIdList.RemoveAt(0);
                        durationList.RemoveAt(0);

                    }
                    // Export subtitles always get exportTime in seconds, with no studio_type
                    // check.
                    Singleton<EventManager>.Instance.Send("UIEventTrigger", UIEventType.Subtitle_Update, exportTime);
                    
                    liveAnimationTime += Time.deltaTime;
                    GUIAnimationContainer.Instance.liveAnimationQueue(liveAnimationTime);
                    break;
                // A local status of "0" is raised to "1" on entry. Every 5 seconds studioInfo is
                // polled. Status "2" stores studio_status and opens videoGenerated for studio_type
                // 1 or liveDetail otherwise. Status "3" opens videoTpl or myLive. Any other status
                // updates the queue position.
                case "videoGenerating":
                    if (roomInfo.status == "0")
                    {
                        roomInfo.status = "1";
                    }
                    statusCheckTime += Time.deltaTime;
                    if (statusCheckTime > 5)
                    {
                        statusCheckTime = 0;
                        StudioSrv.studioInfo(studio_id, (response) =>
                        {
                            ResultData<RoomData> result = JsonUtility.FromJson<ResultData<RoomData>>(response.Text);
                            roomInfo.status = result.data.status;
                            CommonUtil.LogInfo("check status:" + response.Text);
                            if (result.data.status == "2")
                            {
                                PlayerPrefs.SetString("studio_status", "2");
                                if (roomInfo.studio_type == 1)
                                {
                                    ViewSwitch("videoGenerated");
                                }
                                else
                                {
                                    MainContainer.Instance.viewSwitch("liveDetail");
                                }
                            }
                            else if (result.data.status == "3")
                            {
                                if (roomInfo.studio_type == 1)
                                {
                                    MainContainer.Instance.viewSwitch("videoTpl");
                                }
                                else
                                {
                                    MainContainer.Instance.viewSwitch("myLive");
                                }
                            }
                            else
                            {
                                rightStatusBar.UpdateQueueStatus(result.data.index, roomInfo.studio_type);
                            }

                        });
                    }

                    // The progress animation only moves while progressLoadingState is set and the
                    // status bar is not in the queue. It steps once each time progressLoadingTime
                    // passes progressLoadingCondition.
                    if (progressLoadingState && !rightStatusBar.IsInQueue)
                    {
                        progressLoadingTime += Time.deltaTime;
                        if (progressLoadingTime > progressLoadingCondition)
                        {
                            progressLoadingTime = 0;
                            progressLoading();
                        }
                    }

                    break;
                case "living":
                    // liveTimerHandle runs about once a second. Resetting to 0 drops the
                    // overshoot, so the tick drifts a little behind real time.
                    detalTime += Time.deltaTime;
                    if (detalTime >= 1f)
                    {
                        liveTimerHandle();
                        detalTime = 0;
                    }

                    // Comments refresh on every frame. When livingRankingShow is set, the rank
                    // list is requested every 3 seconds with an empty-id unit and "normal".
                    commentContentRefresUpdate();
                    if (livingRankingShow)
                    {
                        rankingUpdateTime += Time.deltaTime;
                        if (rankingUpdateTime > 3)
                        {
                            rankingUpdateTime = 0;
                            UnitData unit = new UnitData();
                            unit.id = "";
                            UnitController.Instance.getRankList(unit, "normal");
                        }
                    }
                    // While paused, only on-demand scenes are queued. The break skips everything
                    // below, including both clocks, the animations and the PK queue, so the script
                    // timeline stays frozen.
                    if (livingPause)
                    {
                        // 点播一直有字幕
                        if (ondemandSceneList.Count > 0)
                        {
                            livingScriptOnDemandAuto("ondemand");
                        }
                        break;
                    }
                    
                    // 如果有等待优化的order，则发送，优化直播间增长数
                    LiveOptimizationController.Instance.Update();

                    // 通用执行逻辑无数字人也可以 
                    if (ondemandPlaying)
                    {
                        onDemandDetalTime += Mathf.RoundToInt(Time.deltaTime * 1000);
                    }
                    else
                    {
                        liveDetalTime += Mathf.RoundToInt(Time.deltaTime * 1000);
                    }

                    liveAnimationTime += Time.deltaTime;
                    GUIAnimationContainer.Instance.liveAnimationQueue(liveAnimationTime);
                    // Without a digital human, audio is driven from here. With one whose mat_type
                    // is neither "0" nor empty, the AiHuman component syncs the script instead. A
                    // digital human with mat_type "0" or empty goes through neither branch.
                    if (SceneListController.Instance.AihumanId=="")//无数字人
                    {
                        if (ondemandSceneList.Count > 0)
                        {
                            livingScriptOnDemandAuto("ondemand");
                        }
                        if (!MBSingleton<AudioSpeaker>.Instance.isPlaying)
                        {
                            if (ondemandPlaying)
                            {
                                // An empty on-demand list goes straight back to the living script
                                // and stops the speaker.
                                if (onDemandCurSceneVoiceList.Count == 0)
                                {
                                    onDemandCurSceneVoiceList.Clear();
                                    livingScriptOnDemandAuto("living");
                                    MBSingleton<AudioSpeaker>.Instance.Stop();
                                    break;
                                }
                                // At the start of an on-demand list the scene switches to the
                                // first item's page, but only if that page is not already showing.
                                if (ondemandCurScriptRow == 0)
                                {
                                    string pageId = onDemandCurSceneVoiceList[0].page_id;
                                    if (lastLivePageId != pageId)
                                    {
                                        selectLivingScene(pageId, false);
                                    }
                                }
                                // Same window scan as the preview, using onDemandDetalTime and
                                // ondemandCurScriptRow. After the last row it waits until that
                                // row's end_time. It then clears the list, resumes the living
                                // script, stops the speaker and sets the row to 0. For example,
                                // with a last end_time of 4200, the living script resumes at 4210.
                                while (true)
                                {
                                    if (ondemandCurScriptRow < onDemandCurSceneVoiceList.Count)
                                    {
                                        VoiceData vdata = onDemandCurSceneVoiceList[ondemandCurScriptRow];

                                        if (onDemandDetalTime >= vdata.start_time && onDemandDetalTime < vdata.end_time)
                                        {
                                            if (ondemandCurScriptRow > onDemandCurSceneVoiceList.Count) return;
                                            VoiceData ondemandVdata = onDemandCurSceneVoiceList[ondemandCurScriptRow];
                                            MBSingleton<AudioSpeaker>.Instance.Play(ondemandVdata.store_path, (len) =>
                                            {
                                                if (ondemandCurScriptRow == 0)
                                                {
                                                    liveAnimationTime = 0;
                                                    GUIAnimationContainer.Instance.animationQueueDataReset();
                                                }

                                                ondemandCurScriptRow++;
                                            });
                                            break;
                                        }
                                        else if (onDemandDetalTime < vdata.end_time)
                                        {
                                            return;
                                        }

                                        ondemandCurScriptRow++;
                                    }
                                    else
                                    {
                                        VoiceData lastVdata = onDemandCurSceneVoiceList[ondemandCurScriptRow - 1];
                                        Debug.Log("ondemand return onDemandDetalTime: " + onDemandDetalTime + ",ondemandCurScriptRow: " + ondemandCurScriptRow + ",all_bt:" + lastVdata.start_time + ",all_et:" + lastVdata.end_time);
                                        if (onDemandDetalTime < lastVdata.end_time)
                                        {
                                            return;
                                        }
                                        onDemandCurSceneVoiceList.Clear();
                                        livingScriptOnDemandAuto("living");

                                        MBSingleton<AudioSpeaker>.Instance.Stop();
                                        ondemandCurScriptRow = 0;
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                // A ready streamed voice takes priority over the script. It is
                                // played with 16000, and curScriptRow stays where it is for later.
                                if (MBSingleton<AudioStreamSpeaker>.Instance.VoiceIsReady)
                                {
                                    MBSingleton<AudioStreamSpeaker>.Instance.Play(16000);
                                    break;
                                }
                                else
                                {
                                    // The living script loops: after the last row, the row and
                                    // clock go back to 0. This assumes livingAllVoiceList holds at
                                    // least one row.
                                    if (curScriptRow >= livingAllVoiceList.Count)
                                    {
                                        curScriptRow = 0;
                                        liveDetalTime = 0;
                                    }
                                    // Unlike the preview and on-demand scans, no start_time check
                                    // is made here; the next row plays as soon as the speaker is
                                    // idle.
                                    VoiceData vdata = livingAllVoiceList[curScriptRow];                                    
                                    
                                    if (lastLivePageId != vdata.page_id)
                                    {
                                        selectLivingScene(vdata.page_id, false);
                                    }


                                    // The callback resets the animations on row 0, scrolls the
                                    // script widget to the row out of the list length and then
                                    // advances the row.
                                    MBSingleton<AudioSpeaker>.Instance.Play(vdata.store_path, (len) =>
                                    {
                                        CommonUtil.LogInfo("liveDetalTime play: " + liveDetalTime + ",curScriptRow: " + curScriptRow + ",all_bt:" + vdata.start_time + ",all_et:" + vdata.end_time);
                                        
                                        if (curScriptRow == 0)
                                        {
                                            liveAnimationTime = 0;
                                            GUIAnimationContainer.Instance.animationQueueDataReset();
                                        }
                                        
                                        livingScriptWidget.ScrollToTimerHandle(curScriptRow, livingAllVoiceList.Count);
                                        curScriptRow++;
                                    });
                                }
                            }
                        }
                    }
                    else if (SceneListController.Instance.aihumanUnit.attr.mat_type != "0" && SceneListController.Instance.aihumanUnit.attr.mat_type != "")
                    {
                        // The created object is looked up by AihumanId. The ?. yields null when
                        // the stored entry is null, and no sync is done then or during on-demand
                        // playback.
                        GameObject aihumanObj = Singleton<ServerDataControll>.Instance._allCreatObj[SceneListController.Instance.AihumanId]?.newObj;
                        if (aihumanObj != null && !ondemandPlaying)
                        {
                            AiHuman aihuman = aihumanObj.GetComponent<AiHuman>();
                            aihuman.SyncScriptText(curLivingSenceI, livingSceneList, livingAllVoiceList);
                        }
                    }
                    //WS缓存队列
                    while (wsPkList.Count > 0)
                    {
                        WsPKData wsPKData = wsPkList.Dequeue();
                        if (wsPKData.options == "a")
                        {
                            MBSingleton<QAPK>.Instance.addLeft(wsPKData.headimg, wsPKData.nickname);
                        }
                        else
                        {
                            MBSingleton<QAPK>.Instance.addRight(wsPKData.headimg, wsPKData.nickname);
                        }
                    }
                    
                    break;
                case "realtimeLiving":
                    // Realtime live uses the same once-a-second liveTimerHandle tick as the living
                    // case.
                    detalTime += Time.deltaTime;
                    if (detalTime >= 1f)
                    {
                        liveTimerHandle();
                        detalTime = 0;
                    }
                    
                    // Loading phase. Both reconnect flags are cleared on each frame until loading
                    // completes. On the first frame, when liveStreamLoadingTime is exactly 0,
                    // loading is shown, the loop dropdown is set up, HiddenParent is hidden and
                    // the scene materials start to initialize.
                    if (!liveStreamLoadingComplete)
                    {
                        reConnectRealtime = false;
                        reConnectRealtimeLock = false;

                        if (liveStreamLoadingTime == 0 )
                        {
                            Loading.Show("人物初始化中...", null);
                            liveLoopDropdownInit();

                            // 如果有自定义讲话词前置人物logo板块隐藏
                            GameObject frontCanvas = GameObject.Find("Front_Canvas");
                            Utils_tools.FindDeepChild(frontCanvas, "HiddenParent").gameObject.SetActive(false);
                            realtimeLiveSceneMaterialInit();
                        }
                        liveStreamLoadingTime += Time.deltaTime;

                        // Loading completes after at least 5 seconds, and only once
                        // sceneMaterialInitIsOk is set. The first live scene is then selected.
                        if (liveStreamLoadingTime >= 5.0 && sceneMaterialInitIsOk)
                        {
                            string sceneId = SceneListController.Instance.LiveSceneList[0].id;
                            selectLivingScene(sceneId, false);
                            Loading.Close();
                            liveStreamLoadingComplete = true;
                        } 
                    }
                    else
                    {
                        // After loading, nothing below runs until the realtime connection checks
                        // OK, including comments, animations and the PK queue. The per-second
                        // timer above still runs.
                        if (!RealtimeController.Instance.CheckConnectOK())
                        {
                            break;
                        }

                        commentContentRefresUpdate();
                        // While paused, SendVoiceEnd is sent again on every frame until the pause
                        // ends.
                        if (livingPause)
                        {
                            // 结束最后一句话激活数字人自说自话功能
                            RealtimeController.Instance.SendVoiceEnd();
                            break;
                        }

                        // Realtime mode keeps its own animation clock, realtimeLiveAnimationTime,
                        // separate from liveAnimationTime.
                        realtimeLiveAnimationTime += Time.deltaTime;
                        GUIAnimationContainer.Instance.liveAnimationQueue(realtimeLiveAnimationTime);

                        RealtimeController.Instance.Update();

                        if (livingRankingShow)
                        {
                            rankingUpdateTime += Time.deltaTime;
                            if (rankingUpdateTime > 3)
                            {
                                rankingUpdateTime = 0;
                                UnitData unit = new UnitData();
                                unit.id = "";
                                UnitController.Instance.getRankList(unit, "normal");
                            }
                        }


                        //WS缓存队列
                        while (wsPkList.Count > 0)
                        {
                            WsPKData wsPKData = wsPkList.Dequeue();
                            if (wsPKData.options == "a")
                            {
                                MBSingleton<QAPK>.Instance.addLeft(wsPKData.headimg, wsPKData.nickname);
                            }
                            else
                            {
                                MBSingleton<QAPK>.Instance.addRight(wsPKData.headimg, wsPKData.nickname);
                            }
                        }
                    }
                    
                    break;
                case "live2dDriver":
                    // Live2D mode starts like living, with the per-second timer, comment refresh,
                    // ranking poll and paused on-demand queueing. It then drains the PK queue
                    // before handling voice.
                    detalTime += Time.deltaTime;
                    if (detalTime >= 1f)
                    {
                        liveTimerHandle();
                        detalTime = 0;
                    }

                    commentContentRefresUpdate();
                    if (livingRankingShow)
                    {
                        rankingUpdateTime += Time.deltaTime;
                        if (rankingUpdateTime > 3)
                        {
                            rankingUpdateTime = 0;
                            UnitData unit = new UnitData();
                            unit.id = "";
                            UnitController.Instance.getRankList(unit, "normal");
                        }
                    }
                    // While paused, only on-demand scenes are queued, and the break skips the
                    // clocks, animations, PK queue and voice loading below.
                    if (livingPause)
                    {
                        // 点播一直有字幕
                        if (ondemandSceneList.Count > 0)
                        {
                            livingScriptOnDemandAuto("ondemand");
                        }
                        break;
                    }

                    // 如果有等待优化的order，则发送，优化直播间增长数
                    LiveOptimizationController.Instance.Update();

                    // 通用执行逻辑无数字人也可以 
                    if (ondemandPlaying)
                    {
                        // As in living mode, only the on-demand clock or the script clock advances
                        // on each frame, never both.
                        onDemandDetalTime += Mathf.RoundToInt(Time.deltaTime * 1000);
                    }
                    else
                    {
                        liveDetalTime += Mathf.RoundToInt(Time.deltaTime * 1000);
                    }


                    liveAnimationTime += Time.deltaTime;
                    GUIAnimationContainer.Instance.liveAnimationQueue(liveAnimationTime);
                    //WS缓存队列
                    while (wsPkList.Count > 0)
                    {
                        WsPKData wsPKData = wsPkList.Dequeue();
                        if (wsPKData.options == "a")
                        {
                            MBSingleton<QAPK>.Instance.addLeft(wsPKData.headimg, wsPKData.nickname);
                        }
                        else
                        {
                            MBSingleton<QAPK>.Instance.addRight(wsPKData.headimg, wsPKData.nickname);
                        }
                    }
                    // While Live2DSpeaker is inserting, no script line is loaded. Lines resume
                    // once Inserting is false again.
                    if (MBSingleton<Live2DSpeaker>.Instance.Inserting) { break; }
                    
                    // The next line is only loaded when Live2DSpeaker's VoiceIsReady is false.
                    // On-demand scenes are queued here whether or not a digital human exists.
                    if (!MBSingleton<Live2DSpeaker>.Instance.VoiceIsReady) {
                        if (ondemandSceneList.Count > 0)
                        {
                            livingScriptOnDemandAuto("ondemand");
                        }
                        if (ondemandPlaying)
                        {
                            // An empty on-demand list returns to the living script at once.
                            if (onDemandCurSceneVoiceList.Count == 0)
                            {
                                onDemandCurSceneVoiceList.Clear();
                                livingScriptOnDemandAuto("living");
                                break;
                            }
                            // At the start of an on-demand list the scene switches to the first
                            // item's page when it differs from lastLivePageId.
                            if (ondemandCurScriptRow == 0)
                            {
                                string pageId = onDemandCurSceneVoiceList[0].page_id;
                                if (lastLivePageId != pageId)
                                {
                                    selectLivingScene(pageId, false);
                                }
                            }
                            // Past the last row, the living script resumes only when the clock is
                            // strictly beyond the last end_time. For example, with end_time 4200
                            // the list waits at 4200 and resumes at 4217. Otherwise the guard
                            // below breaks and waits.
                            if (ondemandCurScriptRow >= onDemandCurSceneVoiceList.Count)
                            {
                                VoiceData lastVdata = onDemandCurSceneVoiceList[ondemandCurScriptRow - 1];
                                CommonUtil.LogInfo("ondemand return onDemandDetalTime: " + onDemandDetalTime + ",ondemandCurScriptRow: " + ondemandCurScriptRow + ",all_bt:" + lastVdata.start_time + ",all_et:" + lastVdata.end_time);
                                if (onDemandDetalTime > lastVdata.end_time)
                                {
                                    onDemandCurSceneVoiceList.Clear();
                                    livingScriptOnDemandAuto("living");
                                    ondemandCurScriptRow = 0;
                                    break;
                                }
                            }

                            if (ondemandCurScriptRow >= onDemandCurSceneVoiceList.Count) break;
                            VoiceData ondemandVdata = onDemandCurSceneVoiceList[ondemandCurScriptRow];
                            CommonUtil.LogInfo($"ondemand row:{ondemandCurScriptRow} play:{ondemandVdata.content}");
                            // The next on-demand row is loaded without a start_time check. The row
                            // advances in the callback, and on row 0 the callback also resets the
                            // animations.
                            MBSingleton<Live2DSpeaker>.Instance.Load(ondemandVdata.store_path, (len) =>
                            {
                                if (ondemandCurScriptRow == 0)
                                {
                                    liveAnimationTime = 0;
                                    GUIAnimationContainer.Instance.animationQueueDataReset();
                                }
                                ondemandCurScriptRow++;
                            });
                            break;
                        }
                        else
                        {
                            // A ready streamed voice sets Inserting, so the check above blocks
                            // script loading on later frames while it plays.
                            if (MBSingleton<AudioStreamSpeaker>.Instance.VoiceIsReady)
                            {
                                MBSingleton<Live2DSpeaker>.Instance.Inserting = true;
                                break;
                            }
                            // The living script wraps back to row 0 with the clock reset after the
                            // last row.
                            if (curScriptRow >= livingAllVoiceList.Count)
                            {
                                curScriptRow = 0;
                                liveDetalTime = 0;
                            }
                            VoiceData vdata = livingAllVoiceList[curScriptRow];

                            if (lastLivePageId != vdata.page_id)
                            {
                                selectLivingScene(vdata.page_id, false);
                            }

                            // The callback logs the line, resets the animations on row 0, scrolls
                            // the script widget and advances the row.
                            MBSingleton<Live2DSpeaker>.Instance.Load(vdata.store_path, (len) =>
                            {
                                CommonUtil.LogInfo($"live2dDriver content:" + vdata.content);
                                CommonUtil.LogInfo("live2dDriver play: " + liveDetalTime + ",curScriptRow: " + curScriptRow + ",all_bt:" + vdata.start_time + ",all_et:" + vdata.end_time);
                                if (curScriptRow == 0)
                                {
                                    liveAnimationTime = 0;
                                    GUIAnimationContainer.Instance.animationQueueDataReset();
                                }
                                livingScriptWidget.ScrollToTimerHandle(curScriptRow, livingAllVoiceList.Count);
                                curScriptRow++;
                            });
                        }
                    }

                    break;
            }
        }
    }
}
