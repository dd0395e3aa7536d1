/*
 * Controls one shooter, either the player's (znak 1, aimed and released through rotateHands and
 * fire, which Arena calls) or an enemy (znak -1, aimed and shot by the repeating coRobot
 * coroutine). Every shot follows the same path. An arrow object is held as a child of hands. fire
 * or fire2 passes a force vector to ac.fire and clears arrow. coAddNewArrow then creates the next
 * arrow after perezaryadTime. Hits arrive through popadanie, which updates livebar and, past
 * maxPop, removes the shooter and either spawns a replacement enemy through createNewArcher or
 * stops every enemy and opens the end dialog.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;

public class Archer : MyMonoBehaviour {
    /// <summary>
    /// Facing sign: 1 for the player, -1 for enemies. It sets the sign of the fire2 angle, lets
    /// fire skip the pointer-side check, is copied to each created arrow, and decides in Start
    /// whether coRobot runs.
    /// </summary>
    public int znak = 1;
    public GameObject arrow;
    Rigidbody2D arb;
    arrow ac;
    string arrowImage = "Prefabs/arrow";
    private string archerImage = "Prefabs/archer";
    /// <summary>
    /// Longest pull in world units. Pull lengths are clamped to it, and dist / maxDist gives a 0 to
    /// 1 draw ratio.
    /// </summary>
    public float maxDist = 2.5f;
    /// <summary>
    /// Force at full pull, scaled linearly: force = maxForce * dist / maxDist, so with defaults a
    /// pull of 1.25 gives 20 * 1.25 / 2.5 = 10.
    /// </summary>
    public float maxForce = 20f;

    private Arena arena;

    public Livebar livebar;
    GameObject prefabArrow;
    GameObject prefabArcher;
    public GameObject hands;
    public GameObject body;
    GameObject rhand;
    GameObject bow;
    GameObject shlem;
    Plus1 plus1;
    LineRenderer lr;
    public Headshot headshot;
    private Vector2 vect;
    Vector2 apos;
    Vector3 shlemPos;
    float dist;
    /// <summary>
    /// Number of points initTraektory creates, and the loop bound in showTraektory.
    /// </summary>
    int tr_point_cnt = 50;

    /// <summary>
    /// Only min and max are used, as the allowed aiming range in degrees. Start sets them to -45
    /// and 80.
    /// </summary>
    JointAngleLimits2D jal;
    /// <summary>
    /// World point where the current pull began. Arena overwrites it on each press, and rotateHands
    /// measures dist from it.
    /// </summary>
    public Vector3 start_touch;

    int arrcnt;

    /// <summary>
    /// Pause in seconds after each coRobot cycle before the next one starts.
    /// </summary>
    public float fireInterval = 2.5f;
    /// <summary>
    /// Delay in seconds before coAddNewArrow creates the next arrow.
    /// </summary>
    public float perezaryadTime = 0.3f;

    private bool tr_lock = false;

    /// <summary>
    /// Hits taken so far. popadanie adds to it and lechenie resets it.
    /// </summary>
    public int popadaniy = 0;
    /// <summary>
    /// The shooter is removed once popadaniy exceeds this, so with the default of 9 it goes on the
    /// tenth single hit.
    /// </summary>
    int maxPop = 9;
    /// <summary>
    /// Handle of the live coRobot iteration. Each iteration stores its successor here, so
    /// StopCoroutine(robot) stops the one that is running.
    /// </summary>
    public IEnumerator robot;
    /// <summary>
    /// Once set, coRobot stops rescheduling itself and addNewArrow creates no more arrows.
    /// </summary>
    public bool stopFlag = false;
    public bool isKilled;
    /// <summary>
    /// While pulemet is true, fire shoots at once and the frame counting in FixedUpdate is skipped.
    /// When it is false, shots are spaced by more than pauseInterval fixed steps, and readyToFire
    /// remembers a shot that was asked for too early.
    /// </summary>
    private bool pulemet = true;
    private int pauseInterval = 30;
    private bool readyToFire;
    private int frameCounter;
    /// <summary>
    /// Reused buffer for the three LineRenderer points: t1 on bow, t0 on rhand, t2 on bow.
    /// </summary>
    private Vector3[] teteva = new Vector3[3];

    public void Awake() {
        base.Awake();
        debug = false;
    }

    // Use this for initialization
    void Start() {
        base.Start();
        DebugLog("Start name: " + name);
        // Arena must be a component of the main camera. Its isPaused, t1 and enemy count are used
        // below.
        arena = Camera.main.GetComponent<Arena>();
        // jal serves only as a holder for the aiming limits read by rotateHands and
        // autoRotateHands.
        jal.min = -45;
        jal.max = 80;
        prefabArrow = Resources.Load<GameObject>(arrowImage);
        prefabArcher = Resources.Load<GameObject>(archerImage);
        // Each named child must exist, or reading gameObject from the null lookup result throws.
        body = transform.FindChild("body").gameObject;
        hands = transform.FindChild("hands").gameObject;
        rhand = hands.transform.FindChild("rhand").gameObject;
        bow = hands.transform.FindChild("bow").gameObject;
        shlem = transform.Find("shlem2").gameObject;
        livebar = transform.Find("livebar").gameObject.GetComponent<Livebar>();
        plus1 = transform.Find("plus1").gameObject.GetComponent<Plus1>();
        headshot = transform.Find("headshot").gameObject.GetComponent<Headshot>();

        lr = GetComponent<LineRenderer>();

        //запоминаем относительные координаты начального положения стрелы и шлема
        //и уничтожаем существующую стрелу
        apos = arrow.transform.localPosition;
        shlemPos = shlem.transform.localPosition;
        // arrow must be null before addNewArrow, which creates an arrow only when none is held.
        // The new arrow takes the stored apos.
        Destroy(arrow);
        arrow = null;
        addNewArrow();
        // Until the first press, pulls are measured from the hands position.
        start_touch = hands.transform.position;

        // Enemies get a random height inside bnds, 1.45 units from each edge, and then start the
        // self-repeating coRobot loop.
        if (znak < 0) {
            float rndY = Random.Range(bnds.min.y + 1.45f, bnds.max.y - 1.45f);
            transform.DOLocalMoveY(rndY, 0f);
            robot = coRobot();
            StartCoroutine(robot);
        }
    }

    /// <summary>
    /// Repeats a deferred shot once the counter passes pauseInterval, which happens only when
    /// pulemet is false. It also redraws the teteva line every step so the line follows the hand
    /// tweens.
    /// </summary>
    private void FixedUpdate() {
        if (!pulemet) {
            frameCounter++;
            if (frameCounter > pauseInterval && readyToFire) fire(arena.t1);
        }
        showTeteva();
    }

    private void showTeteva() {
        // World positions of the three children are read every step, so the line tracks rotation
        // and the hand tween.
        teteva[0] = bow.transform.Find("t1").transform.position;
        teteva[1] = rhand.transform.Find("t0").transform.position;
        teteva[2] = bow.transform.Find("t2").transform.position;
        lr.SetPositions(teteva);
        lr.SetColors(Color.white, Color.white);
    }

    /// <summary>
    /// Releases the held arrow along vect. rotateHands sets vect as hands minus the pointer point,
    /// so the arrow flies opposite the pull.
    /// </summary>
    public void fire(Vector3 t1) {
        DebugLog("fire vect:" + vect.normalized + " t1:" + t1+" dist:"+dist);
        // Inside the pause window, the call only sets readyToFire, and FixedUpdate makes the call
        // again later.
        if (frameCounter < pauseInterval && !pulemet) {
            readyToFire = true;
            return;
        }

        // A pull of 0.1 or shorter does not shoot, so a tap without dragging leaves the arrow
        // loaded.
        if (arb != null && dist > 0.1f) {
            //отпускаем стрелу, только если луч указывает на архера
            if (t1.x > hands.transform.position.x || znak == -1) {
                // isKilled blocks shots while the removal animation in popadanie runs.
                if (!isKilled) {
                    //вычисляем силу стрелы по формуле: f = (fmax*dist)/ distmax
                    //для этого длину вектора приводим до диапазона distmax
                    //(исходя из соображения, что maxForce дает distmax)
                    float sfactor = (maxForce * dist) / maxDist;
                    Vector2 f = Vector2.Scale(vect.normalized, new Vector2(sfactor, sfactor));
                    // Example: a full pull (dist 2.5) gives sfactor 20, so f is vect's direction
                    // at length 20.
                    ac.fire(f);

                    //вычисленяем точку попадания по вектору и дистанции
                    float tg = (t1.y - hands.transform.position.y) / (t1.x - hands.transform.position.x);
                    float angle = Mathf.Atan(tg) * 180 / Mathf.PI;

                    Cache.Remove("arrow");
                    //стрела улетела теперь у нас нет никакой стрелы, пока не создадим новую
                    arrcnt = 0;
                    arrow = null;

                    //просто анимация - сокращаем плечо и успокаиваем его обратно
                    rhand.transform.DOLocalMoveX(0.02f, 0.1f);

                    // The reload waits perezaryadTime. frameCounter restarts the pause window, and
                    // clearing readyToFire stops FixedUpdate from repeating this shot.
                    StartCoroutine(coAddNewArrow());
                    frameCounter = 0;
                    readyToFire = false;
                }
            }
        }
    }

    /// <summary>
    /// Aims while the pointer is held. Only pointer points to the right of hands count. The pull
    /// length is clamped, the angle is checked against jal, and the result is shown in the info
    /// texts.
    /// </summary>
    public void rotateHands(Vector3 t1, float delay) {
        DebugLog("rotateHands: " + t1);
        if (hands != null) {
            //вращаем плечом
            if (t1.x > hands.transform.position.x) {

                // The pull is measured from start_touch, not from hands, so dragging farther from
                // the press point draws harder.
                dist = Vector2.Distance(start_touch, t1);
                //ограничиваем длину вектора - чтобы рука не выходила за пределы
                if (dist > maxDist) {
                    DebugLog("Dist is overflow dist:" + dist);
                    dist = maxDist;
                }

                DebugLog("DIST: " + dist);
                //вычисляем угол вращения, ограничиваем диапазон вращения
                float tg = -(hands.transform.position.y - t1.y) / (hands.transform.position.x - t1.x);
                float angle = Mathf.Atan(tg) * 180 / Mathf.PI;

                //движение плеча - от jal.min до jal.max
                if (angle > jal.min && angle < jal.max) {
                    vect = hands.transform.position - t1;
                    hands.transform.DORotate(new Vector3(0f, 180f, angle), delay);

                    //вычисляем силу стрелы по формуле
                    float f = (maxForce * dist) / maxDist;
                    // fv's length equals f because vect is normalized. Example: a pull of about
                    // 1.41 gives F = floor(11.31 * 10) / 10 = 11.3.
                    Vector2 fv = Vector2.Scale(vect.normalized, new Vector2(f, f));

                    //выводим данные о векторе
                    Text txt = (Text)Cache.GetComponent("Canvas/Info/txtA", "Text");
                    txt.text = "A: " + Math.Floor(angle) + " °";
                    txt = (Text)Cache.GetComponent("Canvas/Info/txtV", "Text");
                    txt.text = "F: " + (Math.Floor(fv.magnitude * 10) / 10);
                }

                // Draw animation: at full pull the hand goes to local X -0.2, and at half pull to
                // -0.1.
                rhand.transform.DOLocalMoveX(-0.2f * dist / maxDist, 0.2f);

                if (arrow != null) {
                    // нужно проехать 0.18 по оси X - это где-то половина длины руки
                    arrow.transform.DOLocalMoveX(0.329f - 0.18f * dist / maxDist, 0.2f);
                } else {
                    // With no arrow held, a reload is scheduled. Several calls can schedule
                    // several reloads, but only the first creates an arrow.
                    StartCoroutine(coAddNewArrow());
                }
            }
        }
    }

    IEnumerator coAddNewArrow() {
        DebugLog("addNewArrow");
        //небольшая задержка, чтобы избежать рассогласования во времени
        yield return new WaitForSeconds(perezaryadTime);
        addNewArrow();
    }

    /// <summary>
    /// The null check makes extra scheduled reloads do nothing, and stopFlag blocks reloads after
    /// the game stops. Parenting to hands lets the arrow follow the aiming tweens, and ac is given
    /// the owner name, this shooter and znak.
    /// </summary>
    public void addNewArrow() {
        DebugLog("addNewArrow ARRCNT:" + arrcnt);
        //пока не создана стрела - создаем новую
        if (arrow == null && !stopFlag) {
            var go = Instantiate(prefabArrow);
            go.name = "arrow";
            //размещаем стрелу в днице руки
            go.transform.SetParent(hands.transform);
            go.transform.localPosition = apos;
            go.transform.rotation = hands.transform.rotation;

            //запоминаем информацию о стреле
            arrow = go;
            arb = arrow.GetComponent<Rigidbody2D>();
            ac = arrow.GetComponent<arrow>();
            //помечаем нашу стрелу взависимости от того кто стреляет
            ac.owner = this.name;
            ac.archer = this;
            ac.bc.isTrigger = true;
            ac.znak = znak;
            arrcnt = 1;
        }
    }

    /// <summary>
    /// One enemy cycle: aim, wait 0.5 s for the 0.5 s rotation tween, fire2, wait fireInterval,
    /// then start a fresh iteration. By default an unpaused cycle takes 0.5 + 2.5 = 3 s, and a
    /// paused one only waits.
    /// </summary>
    IEnumerator coRobot() {
        DebugLog("coRobot");
        if (!arena.isPaused) {
            Vector2 p = autoRotateHands();
            yield return new WaitForSeconds(0.5f);
            fire2(p.x, p.y);
        }
        yield return new WaitForSeconds(fireInterval);
        if (!stopFlag) {
            robot = coRobot();
            StartCoroutine(robot);
        }
    }

    /// <summary>
    /// Chooses an enemy shot as (angle, force). Without an object cached as "archer", it returns
    /// (0, a whole number from 2 to 6) and does not turn the hands. Otherwise the random angle is
    /// raised to at least the straight-line angle toward that object. Half the time the force comes
    /// from calculateVistrel; the other half it comes from the random pull, with forces under 1
    /// replaced by a whole number from 3 to 14.
    /// </summary>
    public Vector2 autoRotateHands() {
        DebugLog("autoRotateHands");

        float angle = Random.Range(jal.min, jal.max);
        dist = Random.Range(0.5f, maxDist);
        Vector2 v = new Vector2(0, Random.Range(2, 7));
        var a = Cache.Get("archer");
        if (a != null) {
            // Atan2 of the offset to the target, in degrees, so a target level with this shooter
            // gives 0 or 180.
            float angle2 = Mathf.Atan2(a.transform.position.y - transform.position.y, a.transform.position.x - transform.position.x) * Mathf.Rad2Deg;
            if (angle < angle2) {
                angle = angle2;
            }

            float vsf = (maxForce * dist) / maxDist;
            DebugLog("angle: " + angle + " dist:" + dist + " v:" + vsf);
            if (Random.Range(0, 2) == 1) {
                v = calculateVistrel(angle, vsf);
            } else {
                DebugLog("RANDOM VISTREL");
                if (vsf < 1) {
                    vsf = Random.Range(3, 15);
                }
                v = new Vector2(angle, vsf);
            }

            angle = v.x;
            // Turns the force back into a pull length for the hand animation: a force of 10 gives
            // 10 * 2.5 / 20 = 1.25.
            dist = (v.y * maxDist) / maxForce;
            v = autoRotateHands(angle, dist);
        }
        return v;
    }

    /// <summary>
    /// Turns the hands to the angle with a Y rotation of 0, where rotateHands uses 180. It moves
    /// the hand and arrow as rotateHands does and returns (angle, maxForce * dist / maxDist), the
    /// force that fire2 uses.
    /// </summary>
    public Vector2 autoRotateHands(float angle, float dist) {
        DebugLog("autoRotateHands angle:" + angle + " dist:" + dist);
        float sfactor = (maxForce * dist) / maxDist;
        hands.transform.DORotate(new Vector3(0f, 0f, angle), 0.5f);
        rhand.transform.DOLocalMoveX(-0.2f * dist / maxDist, 0.2f);

        if (arrow != null) {
            arrow.transform.DOLocalMoveX(0.329f - 0.18f * dist / maxDist, 0.2f);
        } else {
            StartCoroutine(coAddNewArrow());
        }

        return new Vector2(angle, sfactor);
    }

    /// <summary>
    /// Fills the object cached as "traektory" with tr_point_cnt children, named p1 to p50, from the
    /// "Prefabs/p" resource, but only when it has no children yet.
    /// </summary>
    public void initTraektory() {
        DebugLog("initTraektory");
        Cache.Remove("traektory");
        if (Cache.Get("traektory").transform.childCount < 1) {
            GameObject pref = Resources.Load<GameObject>("Prefabs/p");
            GameObject go;
            for (int i = 1; i <= tr_point_cnt; i++) {
                go = Instantiate(pref);
                go.name = "p" + i;
                go.transform.SetParent(Cache.Get("traektory").transform);
            }
        }
    }

    /// <summary>
    /// Converts degrees to a vector of the given length. Angle 0 with magnitude 10 gives (10, 0);
    /// angle 90 gives about (0, 10).
    /// </summary>
    public Vector2 GetXYDirection(float angle, float magnitude) {
        DebugLog("GetXYDirection angle:" + angle + " magnitude:" + magnitude);
        angle = angle * Mathf.PI / 180;
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * magnitude;
    }

    public void fire2(float angle, float v) {
        DebugLog("fire2 angle:" + angle + " v:" + v);
        if (arb != null) {
            // For znak 1 the angle is negated and for znak -1 it is kept. Either way, calcGoalData
            // receives the negation of the incoming angle.
            angle = - znak * angle;
            Vector2 f = GetXYDirection(angle, v);
            calcGoalData(znak * angle, v, Color.red);
            // The release steps match fire: clear arrow, tween the hand, reload after
            // perezaryadTime. There is no pull-length check here.
            ac.fire(f);

            Cache.Remove("arrow");
            //стрела улетела теперь у нас нет никакой стрелы, пока не создадим новую
            arrcnt = 0;
            arrow = null;

            //просто анимация - сокращаем плечо и успокаиваем его обратно
            rhand.transform.DOLocalMoveX(0.02f, 0.2f);

            StartCoroutine(coAddNewArrow());
        }
    }

    /// <summary>
    /// Draws the traektory path for alfa and v as 1-second debug lines starting from hands. p runs
    /// from 1 to 49, giving 49 segments, and xpos moves 15 / 50 = 0.3 per step: left for znak 1,
    /// right for znak -1, 14.7 units in all.
    /// </summary>
    public void showTraektory(float alfa, float v) {
        DebugLog("showTraektory alfa:" + alfa + " v:" + v);
        if (!tr_lock && tr_point_cnt > 0) {
            tr_lock = true;

            //устанавливаем параметры - угол выстрела и скорость
            traektory tr = new traektory(alfa, v);

            //текущий номер точки
            int p = 1;

            //текущее значение координаты X
            float xpos = 0;
            //текущее значение координаты Y
            float tpos;
            //предыдущие координаты (x,y), начало отсчета - точка запуска стрелы
            Vector2 ppos = hands.transform.position;

            do {
                //ищем позицию по Y, согласно вычисленному значению Y
                tpos = tr.y(xpos);

                //инициализируем текущий вектор-2 позиции точки согласно xpos, tpos
                Vector2 cpos = new Vector2(xpos + hands.transform.position.x, tpos + hands.transform.position.y);
                //рисуем линию от cpos до ppos
                Debug.DrawLine(ppos, cpos, Color.yellow, 1f);
                //запоминаем позицию текущей точки ppos - для сохранения ссылки на ранее вычисленную точку - для прорисовки линии
                ppos = cpos;

                //смещаемся по X - в зависимости от того куда запущена стрела
                xpos -= znak * 15f / tr_point_cnt;
                //инкрементируем номер
                p++;
            } while (p < tr_point_cnt);
            tr_lock = false;
        }
    }

    /// <summary>
    /// Same as the three-argument form, with red debug marks.
    /// </summary>
    public float calcGoalData(float angle, float v) {
        return calcGoalData(angle, v, Color.red);
    }

    /// <summary>
    /// Returns how far the path passes above (positive) or below (negative) the object cached as
    /// "archer". x0 is the horizontal gap from body to it, taken as positive, and y0 is traektory's
    /// height at x0 plus the height of hands. Example: y0 5 against a target at y 3 returns 2. It
    /// returns 0 when there is no such object.
    /// </summary>
    public float calcGoalData(float angle, float v, Color color) {
        DebugLog("calcGoalData angle:" + angle + " v:" + v);
        float x0, dist = 0;
        var a = Cache.Get("archer");
        if (a != null) {
            //создаем объект траектории согласно углу и скорости
            traektory tr = new traektory(angle, v);
            //расстояние по горизонтали до цели
            x0 = body.transform.position.x - a.transform.position.x;
            //всегда положительная величина
            x0 = Mathf.Abs(x0);

            float y0 = tr.y(x0) + hands.transform.position.y;
            if (debug) {
                Debug.DrawLine(new Vector2(a.transform.position.x - 0.1f, y0), new Vector2(a.transform.position.x + 0.1f, y0), color, 3f);
                Debug.DrawLine(new Vector2(a.transform.position.x, y0 - 0.1f), new Vector2(a.transform.position.x, y0 + 0.1f), color, 3f);
            }

            dist = (y0 - a.transform.position.y);
            DebugLog("Alfa:" + angle + " v:" + v + " dist:" + dist.ToString());
        }
        return dist;
    }

    /// <summary>
    /// Searches for a force at a fixed angle. First v rises by 1 until calcGoalData is no longer
    /// negative (at most 31 tries; a NaN also stops it). Then v drops by 0.3 while the result is
    /// above 0 (at most 30 tries). The result is capped at 25. Without a held arrow, v comes back
    /// unchanged.
    /// </summary>
    public Vector2 calculateVistrel(float angle, float v) {
        DebugLog("calculateVistrel");
        int it_max_cnt = 30;
        if (arrow != null) {
            int itera = 0;
            float dist = 0;
            do {
                v += 1;
                dist = calcGoalData(angle, v, Color.yellow);
                if (!(dist < 0)) break;
            } while (itera++ < it_max_cnt);

            int itera2 = 0;
            float y_min = 0f;
            while (dist > y_min && itera2++ < it_max_cnt) {
                v -= 0.3f;
                dist = calcGoalData(angle, v, Color.blue);
            }
            if (v > 25) {
                v = 25;
            }

            DebugLog("FOUND for " + (itera + itera2) + " iteration");
        }

        return new Vector2(angle, v);
    }

    /// <summary>
    /// Adds n hits and shows the remaining life as a percent. Hits count at most maxPop + 1 = 10,
    /// so 3 hits show (1 - 3/10) * 100 = 70, and 10 or more show 0.
    /// </summary>
    public void popadanie(int n) {
        DebugLog("popadanie");
        popadaniy += n;
        //ALIVE - живой
        float ALIVE = (1 - ((popadaniy <= maxPop ? popadaniy : maxPop + 1) / (maxPop + 1.0f))) * 100;
        //убираем часть полосы жизней
        livebar.show(ALIVE);
        //убираем лучника с поля
        if (popadaniy > maxPop && !isKilled) {
            // Stopping robot ends enemy shooting at once. isKilled is set right after scheduling,
            // so later hits only update the bar and do not start a second removal.
            if (robot != null) StopCoroutine(robot);
            //анимация - убираем со сцены
            Sequence s = DOTween.Sequence();
            // The shooter waits 1.5 s, then moves up to y 6.5 over 0.7 s before it is destroyed.
            s.AppendInterval(1.5f);
            if (name != "archer")
                plus1.show();
            s.Append(transform.DOLocalMove(new Vector2(transform.position.x, 6.5f), 0.7f).OnComplete(() => {
                // Destroy takes effect at the end of the frame, so the code below still runs on
                // this component.
                Cache.Remove(transform.gameObject.name);
                Destroy(transform.gameObject);
                //отправляем сообщение игровому движку
                if (name != "archer") {
                    // A dying enemy lowers the count, and createNewArcher raises it again for the
                    // replacement.
                    arena.enemyCnt--;
                    createNewArcher();
                } else {
                    arena = Camera.main.GetComponent<Arena>();
                    string suffix = string.Empty;
                    // Enemies are looked up as "enemy", then "enemy1" up to "enemy" + enemyCnt,
                    // since createNewArcher raises enemyCnt before it names the new enemy.
                    for (int i = 0; i <= arena.enemyCnt; i++) {
                        suffix = i == 0 ? string.Empty : i.ToString();
                        Archer en = (Archer)Cache.GetComponent("enemy" + suffix, "Archer");
                        if (en != null) {
                            en.stopGame();
                        }
                    }
                    // Opens the dialog in end-of-game mode (pauseMode false).
                    arena.showDialog(true,false);
                }
            }));

            isKilled = true;
        }
    }

    /// <summary>
    /// Stops the live coRobot iteration and sets stopFlag, so no further iteration or arrow
    /// follows.
    /// </summary>
    public void stopGame() {
        DebugLog("popadanie");
        stopFlag = true;
        StopCoroutine(robot);
    }

    /// <summary>
    /// Returns shlem2 to a fixed local position with z znak * 0.01, makes it active and kinematic,
    /// and makes the head collider solid instead of a trigger. createNewArcher calls this on half
    /// of new enemies once score is above 5.
    /// </summary>
    public void odelShlem() {
        DebugLog("odelShlem");
        GameObject hd = transform.FindChild("head").gameObject;
        CircleCollider2D cc = hd.GetComponent<CircleCollider2D>();
        cc.isTrigger = false;
        shlemPos = new Vector3(0.093f, 0.241f, znak*0.01f);
        shlem = transform.Find("shlem2").gameObject;
        shlem.SetActive(true);
        shlem.GetComponent<Rigidbody2D>().isKinematic=true;
        shlem.transform.localPosition = shlemPos;
        shlem.transform.rotation = new Quaternion();
    }

    /// <summary>
    /// Makes the child "apple" visible. createNewArcher does this on half of new enemies while the
    /// player has hits.
    /// </summary>
    public void showApple() {
        GameObject apple = transform.Find("apple").gameObject;
        apple.SetActive(true);
    }

    /// <summary>
    /// Clears hits, destroys direct children named "arrow1", and refills livebar to 100.
    /// </summary>
    public void lechenie() {
        DebugLog("lechenie");
        popadaniy = 0;
        //убираем все наши стрелы с поверхности Archer
        foreach (Transform el in transform) {
            if (el.gameObject.name == "arrow1") {
                Destroy(el.gameObject);
            }
        }
        livebar.show(100);
    }

    /// <summary>
    /// Coroutine form of createNewArcher with a 3 s delay.
    /// </summary>
    public IEnumerator createAdditionalEnemy() {
        DebugLog("createNewArcher");
        yield return new WaitForSeconds(3f);
        createNewArcher();
    }

    /// <summary>
    /// enemyCnt is raised before naming, so with the default count of 1 the first spawn is named
    /// enemy2. znak is set to -1 right after Instantiate, before the new object's Start runs, so
    /// that Start places it and starts coRobot.
    /// </summary>
    public void createNewArcher() {
        DebugLog("createNewArcher");
        arena.enemyCnt++;
        var go = Instantiate(prefabArcher);
        go.name = "enemy" + arena.enemyCnt;
        Vector2 p = new Vector2(Random.Range(0, bnds.min.x+1), Random.Range(bnds.min.y + 1.45f, bnds.max.y - 1.45f));
        go.transform.position = p;
        Archer a = go.GetComponent<Archer>();
        a.znak = -1;
        // Each spawn adds 1 to the score. Above 5, half the new enemies get shlem2.
        arena.updateScore(1);
        if (arena.score > 5) {
            if (Random.Range(0, 2) == 1) {
                a.odelShlem();
            }
        }
        // The check uses the raised count. Above a score of 10, another enemy is added 3 s later
        // when enemyCnt is now 1; above 50, also when it is 2. Each delayed call can schedule
        // more.
        if ((arena.score > 10 && arena.enemyCnt < 2) || (arena.score > 50 && arena.enemyCnt < 3)) {
            Sequence s = DOTween.Sequence();
            s.AppendInterval(3f);
            s.OnComplete(() => {
                createNewArcher();
            });
        }
        // If the player has any hits, the new enemy gets the apple half the time.
        Archer ar = (Archer)Cache.GetComponent("archer", "Archer");
        if (ar.popadaniy > 0) {
            if (Random.Range(0, 2) == 1) {
                a.showApple();
            }
        }
    }
}
