/// <summary>
/// 폭죽이 발사하고 관리하는 스크립트
/// </summary>

using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenletia.Model;
using Zenletia.Game;

/// <summary>
/// Targets queued by Fire are shot one per Update tick, spaced by shootDelay, from a pool that
/// Update refills in the background.
/// </summary>
public class FirecrackerController : SingletonGameobject<FirecrackerController>
{
    private GameManager gameManager = null;
    private GameLogic logicManager = null;
    private TimeManager timeManager = null;

    private GameObject firecrackerEffectObject = null;
    private GameObject firecrackerPrefab = null;
    private Vector3 startPosition = Vector3.zero;
    private Queue<Block> targetBlockQueue = new Queue<Block>();
    private float shootDelay = 0.1f;

    // 초기화 여부
    private bool initialized = false;
    private float lastShootTime = 0f; // 폭죽 마지막 발사 시간

    // 폭죾 위치
    private int startPositionIndex = -1;

    private const float COOLDOWN_TIME = 2.5f;

    // 폭죽 사전 스폰 활성 여부
    private bool spawnEnabled = false;
    private float prespawnedTime = 0f;
    private float prespawnDelay = 0.1f;
    /// <summary>
    /// Update keeps the pool topped up to this many inactive effects, adding at most one per
    /// prespawnDelay, so a burst larger than eight drains the pool and later shots wait for
    /// refills.
    /// </summary>
    private int missilePrespawn = 8; // 미사일 프리팹핑 숫자

    private Queue<GameObject> firecrackerPool = new Queue<GameObject>();

    /// <summary>
    /// 폭죽 초기화
    /// </summary>
    public void Initialize(GameManager gameManager, GameLogic logicManager, TimeManager timeManager)
    {
        this.gameManager = gameManager;
        this.logicManager = logicManager;
        this.timeManager = timeManager;

        firecrackerEffectObject = SceneManager.instance.FindGameObject("BlockGrid");

        // 에셋번들로 폭죽 프리팹을 불러옴
        firecrackerPrefab = AssetBundleManager.instance.LoadFrom<GameObject>("ingame", "Firecracker", true);

        spawnEnabled = true;
        prespawnedTime = Time.time + prespawnDelay;
        initialized = true;
    }

    /// <summary>
    /// 폭죽 발사
    /// </summary>
    public bool Fire(GameObject startPosition, List<Block> targets)
    {
        // Firing is accepted in the plus-time and freeze states as well as normal play; Update
        // applies the same three-state test before shooting.
        if ( !timeManager.IsPlay() && !timeManager.IsFreezed() && !timeManager.IsPlusTime() )
        {
            return false;
        }

        // 폭죽을 발사하면 선택된 블록 정보를 리셋해주어야함
        Block itemBlock = startPosition.GetComponent<Block>();

        // Cleared before the target check, so even an empty target list drops the current
        // selection.
        gameManager.ClearSelectedBlockStack();

        // 타겟블록 정보가 있으면 타겟 블록을 큐에 넣습니다.
        if ( targets.Count > 0 )
        {
            targets.ForEach(each =>
            { 
                targetBlockQueue.Enqueue(each);
            });

            // Returns true only when at least one target was queued; the caller gets false for an
            // empty list or a non-running round.
            return true;
        }

        return false;
    }

    public bool NoRemainFirecracker
    {
        get
        {
            return targetBlockQueue.Count <= 0;
        }
    }

    /// <summary>
    /// 폭죽 발사
    /// </summary>
    private void FireFirecrackerToBlock()
    {
        // 발사되는 위치 바꿔주기
        startPositionIndex *= -1;
        // startPositionIndex alternates between 1 and -1, so launches swap between x = -550 and x
        // = 550 at y = -550.
        startPosition = new Vector3( ( -550 * startPositionIndex ), -550f, 0 );

        // 에러 방지 위하여..
        if ( firecrackerPool.Count <= 0 )
            return;

        // This returns without dequeuing a target, so a shot skipped for an empty pool stays
        // queued for a later tick.
        if ( targetBlockQueue.Count <= 0 )
            return;

        var obj = firecrackerPool.Dequeue();
        Block targetBlock = targetBlockQueue.Dequeue();
        
        Firecracker firecracker = obj.GetComponent<Firecracker>();
        // The last argument is true only for the shot that empties the queue.
        firecracker.Fire( startPosition, targetBlock, targetBlockQueue.Count <= 0 );

        // 폭죽 발사할 때마다 자동힌트 모드 삭제
        AutoHint.instance.ReleasePayHintMode();
    }

    /// <summary>
    /// lastShootTime holds the earliest time of the next shot rather than the time of the last one.
    /// </summary>
    private void Update()
    {
        // 초기화 전이면 바로 종료
        if ( !initialized )
            return;

        // 플레이 중일 때만 폭죽을 발사한다.
        if ( timeManager.IsPlay() || timeManager.IsFreezed() || timeManager.IsPlusTime() )
        {
            // 폭죽이 남아 있으면 0.1초 간격으로 계속 발사
            if ( targetBlockQueue.Count > 0 )
            {
                // 마지막 폭죽 발사 후 딜레이가 지났으면
                if ( Time.time >= lastShootTime )
                {
                    // 0.1초 딜레이 부여
                    lastShootTime = Time.time + shootDelay;

                    // 폭죽을 가져오기
                    FireFirecrackerToBlock();
                }
            }
        }

        // 사전 스폰 활성화 여부 확인
        if ( spawnEnabled )
        {
            // 폭죽을 미리 프리팹이 가능한 갯수를 조사
            if ( firecrackerPool.Count < missilePrespawn )
            {
                // 폭죽 가능 시간을 측정하여 유효한지 판단
                if ( Time.time >= prespawnedTime )
                {
                    // 다음번 폭죽 미리 프리팹핑을 체크
                    prespawnedTime = Time.time + prespawnDelay;

                    // 폭죽을 미리 스폰함
                    GameObject firecracker = NGUITools.AddChild( firecrackerEffectObject, firecrackerPrefab );
                    firecracker.SetActive( false );
                    firecrackerPool.Enqueue( firecracker );
                }
            }
        }
    }
}
