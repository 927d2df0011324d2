/*
 * Runs a vehicle-building sandbox from a camera component: a string `state` picks what `Update`
 * does each frame (placing parts, marking parts to delete, picking a camera target, or forwarding
 * driving keys), and public methods called by UI buttons switch that state and show or hide
 * panels. Parts are placed by raycasting onto colliders named "joint", showing a preview copy
 * there, and spawning the real prefab under the joint's parent when `Create` is called. Saving
 * flattens every transform under the root into parallel arrays inside a `machine` object and
 * writes it with `BinaryFormatter` under the app's `saves` folder; `Loading` rebuilds the
 * hierarchy from such a file. Startup also runs a trial countdown kept in `PlayerPrefs` until the
 * Android license plugin reports a valid result.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class constructor : MonoBehaviour {
	/// <summary>
	/// Number of transforms captured by the last `SaveCar`; it sizes every parallel array below,
	/// which share one index per transform.
	/// </summary>
	int obj_count;
	//массивы хранимых данных об объектах
	public string[] object_tupe;
	/// <summary>
	/// World-space positions and Euler angles, written by `SaveCar` and applied unchanged by
	/// `Loading`.
	/// </summary>
	private float[] obj_pos_x;
	private float[] obj_pos_y;
	private float[] obj_pos_z;
	private float[] obj_rot_x;
	private float[] obj_rot_y;
	private float[] obj_rot_z;
	//конец массивов
	public Transform[] all_transforms;
	/// <summary>
	/// Running write index used by `SaveCar`; it must be 0 when a save starts and is reset to 0 at
	/// the end of each save.
	/// </summary>
	public int id = 0; 
	public int[] ids;
	/// <summary>
	/// For each saved transform, the index in `all_transforms` of its parent; entries never set
	/// stay 0, which is the root's slot because the root comes first in the array.
	/// </summary>
	public int[] chaild_of;
	
	Vector3 touch_pos;
	Camera cam;
	Ray ray;
	RaycastHit hit;
	/// <summary>
	/// Currently selected part prefab and its preview; `Changeobj` sets both from the same index of
	/// `objs` and `objs_prewievs`, so those two arrays must line up.
	/// </summary>
	public GameObject obj;
	public GameObject obj_priwiev;
	public GameObject[] objs;
	public GameObject[] objs_prewievs;
	/// <summary>
	/// Set when a touch begins; in constructor mode a preview only follows touches after this is
	/// true.
	/// </summary>
	bool can_build;
	public GameObject root_obj;
	Rigidbody root_body;
	/// <summary>
	/// Joint collider hit last; `Create` spawns the part at its position and under its parent.
	/// </summary>
	GameObject temp_hit_obj;
	/// <summary>
	/// Shared scratch reference: the preview in constructor mode, the marked part in destroy mode,
	/// and a holder while building buttons or loading.
	/// </summary>
	GameObject temp_obj;
	Rigidbody temp_body;
	HingeJoint temp_joint;
	/// <summary>
	/// Set from the UI through `CanCreate` and cleared after each successful `Create`, so each true
	/// value allows only one placement.
	/// </summary>
	bool can_create;
	Quaternion inst_rotation;
	GameObject root_gui;
	Image obj_image;
	RectTransform constructor_gui;
	Text build_del_text;
	Text button_state_text;
	/// <summary>
	/// Current mode; values used here are "null", "help_q", "help", "constructor", "destroy",
	/// "recenter", "save", "load", "mes", "game" and "lienseerror", but `Update` only acts on four
	/// of them.
	/// </summary>
	string state = "null";
	RectTransform game_gui;
	RectTransform mes;
	bool rool_wheel;
	bool rool_back;
	bool t_left;
	bool t_right;
	Renderer[] renders;
	/// <summary>
	/// Colour read from the first renderer of the marked part; `ClearPaint` puts this one colour
	/// back on every renderer.
	/// </summary>
	Color startColor;
	GameObject respawner;
	public GameObject button_example;
	RectTransform buttons_area;
	int area_size;
	Vector2 temp_size;
	float temp_button_size;
	ScrollRect scroll;
	RectTransform save_gui;
	string car_name;
	InputField input;
	RectTransform load_gui;
	public GameObject load_button;					// выпадающее окно загрузки
	RectTransform buttons_scroll;
	string file_for_load;
	GameObject load_temp_button;
    GameObject orbit_cam;
    GameObject recenter_button;
	Text recenter_button_text;
    GameObject recenter_help;
    GameObject help_q_winndow;                      //окно вопроса пройти обучение
    GameObject help_cursor;
    GameObject help_obj;
    GameObject all_helps;
    GameObject help_scrool_window;
    GameObject help_build_window;
    GameObject help_destroy_window;
    GameObject share_button;

    GameObject license_message;                     // ошибка лицензирования в лицензионном пакете
    /// <summary>
    /// `end_time` is the trial's remaining seconds, `temp_time` collects frame time until a whole
    /// second has passed, and `timer_ends` stops the countdown.
    /// </summary>
    bool timer_ends;
    float end_time;
    float temp_time;
    AudioSource aud;                                 // аудио для меню
    public AudioClip start_sound;                        // звук старта

    GameObject constructor_gui_test;

    localise local;

    /// <summary>
    /// Indices into `local.language`, read once by `GetText` into the string fields below.
    /// </summary>
    public int share_text_id = 3;
    public int build_text_id = 1;
    public int destroy_text_id = 2;
    public int building_text_id = 24;
    public int destroing_text_id = 25;
    public int zooming_id = 26;
    public int back_text_id = 27;
    string share_text;
    string build_text;
    string destroy_text;
    string building_text;
    string destroing_text;
    string zooming_text;
    string back_text;

    /// <summary>
    /// Resolves only `machine` and the three array types it holds, ignoring the assembly name; any
    /// other type name throws, so `Deserialize` fails on a file that names other types.
    /// </summary>
    class SaveBinder : SerializationBinder                          // разрешает при загрузке только типы сохранения
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(machine).FullName)
            {
                return typeof(machine);
            }
            if (typeName == typeof(string[]).FullName)
            {
                return typeof(string[]);
            }
            if (typeName == typeof(float[]).FullName)
            {
                return typeof(float[]);
            }
            if (typeName == typeof(int[]).FullName)
            {
                return typeof(int[]);
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    /// <summary>
    /// Reads after a 0.1 s delay; until then the text fields are null, so labels set from them
    /// earlier show nothing.
    /// </summary>
    IEnumerator GetText()                           // корутина для получения текста из языкового файла
    {
        yield return new WaitForSeconds(0.1f);
        share_text = local.language[share_text_id];
        build_text = local.language[build_text_id];
        destroy_text = local.language[destroy_text_id];
        building_text = local.language[building_text_id];
        destroing_text = local.language[destroing_text_id];
        zooming_text = local.language[zooming_id];
        back_text = local.language[back_text_id];
    }

    /// <summary>
    /// Hides the whole GUI, and since "lienseerror" matches no branch in `Update`, all building and
    /// driving input stops.
    /// </summary>
    void LicenseError()                             // ошибка при неверном присваивании лицензии
    {
        license_message.SetActive(true);
        root_gui.SetActive(false);
        state = "lienseerror";
    }

    void LicenseValid()                             // метод при верной лицензии
    {
        license_message.SetActive(false);
        root_gui.SetActive(true);
        state = "constructor";
    }

    /// <summary>
    /// Opens the store page, then quits the app.
    /// </summary>
    public void BuyGame()                           // метод покупки(открывает ссылку на плей маркет)
    {
        Application.OpenURL("http://play.google.com/store/apps/details?id=com.example.constructor");
        Application.Quit();
    }

    public void QuitGame()                          // метод вихода из приложения
    {
        Application.Quit();
    }

    /// <summary>
    /// Only the zero result counts as valid: it stores the "Game" key, which makes `Awake` skip the
    /// trial on later launches, and stops the countdown. Any other result leaves the timer running.
    /// </summary>
    void LicenseRequestResult(AN_LicenseRequestResult result)       // получение ответа от плагина андроид-лицензий
    {
        print(result);
        if (result == 0)
        {
            PlayerPrefs.SetInt("Game", 0);
            timer_ends = true;
            LicenseValid();
        }
    }

    void Awake()
    {
        // Every lookup below uses a tag or child path; a missing one throws here, and the rest of
        // `Awake` does not run.
        aud = transform.GetComponent<AudioSource>();                                                        // ссылка на аудио-исчтчник

        local = GameObject.FindGameObjectWithTag("localize").GetComponent<localise>();
        StartCoroutine(GetText());
        constructor_gui_test = GameObject.FindGameObjectWithTag("constructor");
        orbit_cam = GameObject.FindGameObjectWithTag("orbit_cam");
        respawner = GameObject.FindGameObjectWithTag("Respawn");
        cam = transform.GetComponent<Camera>();
        root_gui = GameObject.FindGameObjectWithTag("GUI");
        help_q_winndow = root_gui.transform.Find("help_q").gameObject;
        help_cursor = root_gui.transform.Find("help_cursor").gameObject;
        help_obj = GameObject.FindGameObjectWithTag("help_obj");
        // The tutorial model is stopped and hidden until the tutorial's build step turns it on.
        help_obj.GetComponent<Animator>().Stop();
        help_obj.SetActive(false);
        license_message = GameObject.FindGameObjectWithTag("gui_lic").transform.Find("license_mess").gameObject;
        all_helps = root_gui.transform.Find("helps").gameObject;
        help_scrool_window = root_gui.transform.Find("helps/scrool_help").gameObject;
        help_build_window = root_gui.transform.Find("helps/build_help").gameObject;
        help_destroy_window = root_gui.transform.Find("helps/destroy_help").gameObject;
        recenter_button = root_gui.transform.Find("recenter").gameObject;
        recenter_button_text = root_gui.transform.Find("recenter/Text").GetComponent<Text>();
        recenter_help = root_gui.transform.Find("recenter_help").gameObject;
        share_button = root_gui.transform.Find("camera").gameObject;
        obj_image = root_gui.transform.Find("constructor/obj_img").GetComponent<Image>();
        constructor_gui = root_gui.transform.Find("constructor").GetComponent<RectTransform>();
        build_del_text = constructor_gui.Find("build/Text").GetComponent<Text>();
        button_state_text = constructor_gui.Find("destroy/Text").GetComponent<Text>();
        mes = root_gui.transform.Find("constructor/mes").GetComponent<RectTransform>();
        buttons_area = root_gui.transform.Find("constructor/elements/buttons").GetComponent<RectTransform>();
        scroll = root_gui.transform.Find("constructor/elements").GetComponent<ScrollRect>();
        game_gui = root_gui.transform.Find("controls").GetComponent<RectTransform>();
        save_gui = root_gui.transform.Find("save_gui").GetComponent<RectTransform>();
        load_gui = root_gui.transform.Find("load_gui").GetComponent<RectTransform>();
        buttons_scroll = load_gui.transform.Find("scroll/buttons").GetComponent<RectTransform>();
        input = save_gui.transform.Find("name").GetComponent<InputField>();
        root_obj = GameObject.FindGameObjectWithTag("Player");
        root_body = root_obj.GetComponent<Rigidbody>();

        // Without the "Game" key the trial applies: the first run seeds 40 * 60 = 2400 seconds,
        // and a stored value below 5 is raised to 10, so each launch keeps at least 10 seconds
        // before the error shows.
        if (PlayerPrefs.HasKey("Game") == false)
        {
            if (PlayerPrefs.HasKey("TimeEnds") == false)
            {
                PlayerPrefs.SetFloat("TimeEnds", (40 * 60));
            }

            if (PlayerPrefs.GetFloat("TimeEnds") < 5)
            {
                PlayerPrefs.SetFloat("TimeEnds", (10f));
            }

            SA_Singleton<AN_LicenseManager>.Instance.StartLicenseRequest("YOUR_LICENSE_PUBLIC_KEY");

            AN_LicenseManager.OnLicenseRequestResult += LicenseRequestResult;
            end_time = PlayerPrefs.GetFloat("TimeEnds");
        }
        else
        {
            // A licensed install never counts down.
            timer_ends = true;
        }

            // Runs whether or not the license is settled; it ends by either loading the autosave
            // or asking about the tutorial.
            StartCoroutine(CreateButtons());
    }

    // Ingame GUI & other

    public void OpenSite()          // метод сайта для ссылки в помощи
    {
        Application.OpenURL("http://gamesite.example/");
    }

	public void Help_q_Yes()        // метод да в окне вопроса (пройти обучение)
	{
		help_q_winndow.SetActive (false);
		state = "help";
	    Changeobj(0);
		help_scrool_window.SetActive (true);
		help_cursor.SetActive (true);
		// The parts list is locked while the tutorial runs and unlocked in `DestroyHelpNext`.
		scroll.vertical = false;
	}
	public void Help_q_No()         // метод нет в окне вопроса
	{
		help_q_winndow.SetActive (false);
        recenter_button.SetActive(true);
        // `state` is set before `Changeobj`, which acts only in constructor mode, so the first
        // part gets selected.
        state = "constructor"; 
Changeobj (0);
	}
	/// <summary>
	/// The tutorial steps must come in order (scroll, build, destroy) because each step hides the
	/// window shown by the step before and drives the Animator flags the next step builds on.
	/// </summary>
	public void SroolHelpNext()         // следующий этап обучения (после окна скроллинга)
	{
		help_scrool_window.SetActive (false);
		help_obj.SetActive (true);
		help_cursor.GetComponent<Animator> ().SetBool ("build", true);
		help_build_window.SetActive (true);

	}
	public void BuildHelpNext()         // следующий этап обучения (после окна строительства)
	{
		help_build_window.SetActive (false);
		help_destroy_window.SetActive (true);
		help_obj.GetComponent<Animator> ().SetBool ("destroy", true);
		help_cursor.GetComponent<Animator> ().SetBool ("destroy", true);
	}
	public void DestroyHelpNext()           // конец обучения
	{
		help_destroy_window.SetActive (false);
		help_obj.SetActive (false);
		help_cursor.SetActive (false);

        all_helps.SetActive(false);
        scroll.vertical = true;
        button_state_text.text = destroy_text;
        build_del_text.text = build_text;
        recenter_button.SetActive(true);
        state = "constructor";
        Changeobj(0);
	}



	/// <summary>
	/// The trial countdown runs first, then exactly one mode branch acts, chosen by `state`.
	/// </summary>
	void Update(){

        if (timer_ends == false)
        {
            // One second is taken off the trial and saved each time a whole second of frame time
            // has passed. For example, 0.6 s then 0.5 s gives 1.1 s, which takes off one second;
            // the spare 0.1 s is dropped when `temp_time` is reset.
            temp_time += Time.deltaTime;

            if (temp_time >= 1)
            {
                temp_time = 0;
                end_time--;
                PlayerPrefs.SetFloat("TimeEnds", end_time);
            }

            // At zero the countdown stops for good in this session, and the license error screen
            // replaces the GUI.
            if (end_time <= 0)
            {
                timer_ends = true;
                LicenseError();
            }
        }

        											// перемещение обьектов в режиме конструктора
		if (state == "constructor"){
			// The editor uses the mouse; builds on a device use touch.
			if (Application.isEditor) {
				ray = cam.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 5f));
					
				Physics.Raycast (ray, out hit);
				// Clicks are ignored while the `click_tester` on the constructor GUI reports
				// `down`, so pressing a UI button doesn't also move the preview.
				if (Input.GetMouseButtonDown (0) && !constructor_gui_test.GetComponent<click_tester> ().down) {

					if (hit.collider != null) {
						// Only colliders named "joint" are attach points. The first hit spawns a
						// preview at the joint, and later hits move that same preview and reset
						// its rotation to the joint's.
						if (hit.collider.gameObject.name == "joint"){

							if (temp_obj == null) {
								temp_hit_obj = hit.collider.transform.gameObject;
								temp_obj = Instantiate (obj_priwiev, hit.collider.transform.position, temp_hit_obj.transform.rotation) as GameObject;

							} else {
								temp_hit_obj = hit.collider.transform.gameObject;

								temp_obj.transform.position = hit.collider.transform.position;

                                temp_obj.transform.rotation = temp_hit_obj.transform.rotation;
							}
						}
					}
				}
			}
			else {
				// Only a single-finger touch is handled, so this loop runs at most once per frame.
				foreach (Touch touch in Input.touches) {
					if (Input.touchCount == 1) {
						if (touch.phase == TouchPhase.Began) {
							can_build = true;
						}
						// Unlike destroy mode, dragging doesn't clear `can_build` here, so sliding
						// a finger moves the preview from joint to joint.
						if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Began) {
							if (!constructor_gui_test.GetComponent<click_tester> ().down && can_build) {
								ray = cam.ScreenPointToRay (new Vector3 (touch.position.x, touch.position.y, 5f));

								Physics.Raycast (ray, out hit);
							
								if (hit.collider != null) {
									if (hit.collider.gameObject.name == "joint") {
										if (temp_obj == null) {
											temp_hit_obj = hit.collider.transform.gameObject;
											temp_obj = Instantiate (obj_priwiev, temp_hit_obj.transform.position, temp_hit_obj.transform.rotation) as GameObject;
									
										} else {
											temp_hit_obj = hit.collider.transform.gameObject;
											temp_obj.transform.position = temp_hit_obj.transform.position;
											temp_obj.transform.rotation = temp_hit_obj.transform.rotation;
										}
									}
								}
							}
						}
					}
				}
			}
			// Space starts the game in constructor mode.
			if(Input.GetKeyDown(KeyCode.Space)){
				StartGame();
			}
		}

		//конец перемещения обьектов
            //режим удаления обьектов
		if (state == "destroy"){
			if (Application.isEditor) {
				ray = cam.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 5f));
                Physics.Raycast(ray, out hit);
                // Only objects in a hierarchy whose top object is named "root" can be marked.
                if (hit.collider != null && hit.collider.transform.root.name == "root")
                {
                    if (Input.GetMouseButtonDown(0) && !constructor_gui_test.GetComponent<click_tester>().down)
                    {
                        // `&&` binds tighter than `||`: a hit passes if neither it nor its parent
                        // is the root, or if its parent is the root and it isn't a joint. Joints
                        // attached straight to the root are excluded this way.
                        if (hit.collider.gameObject.name != "root" && hit.collider.transform.parent.gameObject.name != "root" || hit.collider.transform.parent.gameObject.name == "root" && hit.collider.gameObject.name != "joint")
                        {
                            temp_hit_obj = hit.collider.transform.gameObject;

                            // A joint hit marks the part that owns it. If that part is an
                            // "owheel", the marking moves up one more level, so the whole wheel
                            // assembly is marked. A direct hit on an "owheel" collider also marks
                            // its parent.
                            if (hit.collider.gameObject.name == "joint")
                            {
                                if (hit.collider.transform.parent.gameObject.name == "owheel")
                                {
                                    temp_obj = hit.collider.transform.parent.parent.gameObject;
                                }
                                else
                                {
                                    temp_obj = hit.collider.transform.parent.gameObject;
                                }
                            }
                            else
                            {
                                if (hit.collider.gameObject.name == "owheel")
                                {
                                    temp_obj = hit.collider.transform.parent.gameObject;
                                }
                                else
                                {
                                    temp_obj = hit.collider.transform.gameObject;
                                }
                            }
                            print(temp_obj.name);
                            // The old mark is removed before the new one is painted, so only one
                            // part shows red; `ClearPaint` uses `renders`, which still holds the
                            // old part.
                            if (temp_obj != null)
                            {
                                ClearPaint();
                            }

                            PaintForDestroy();
                        }
                    }
                }
            }

			
			else{
				foreach (Touch touch in Input.touches) {
					
					
					if (Input.touchCount == 1) {
						if (touch.phase == TouchPhase.Began) {
							can_build = true;

						}
						if (touch.deltaPosition.magnitude > 0.8) {
							can_build = false;
						}
						// Touch only marks a part; the deletion itself happens when `Create` is
						// called in destroy mode.
						if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) {
							ray = cam.ScreenPointToRay (new Vector3 (touch.position.x, touch.position.y, 5f));
                            
                            Physics.Raycast(ray, out hit);
                            if (hit.collider != null && hit.collider.transform.root.name == "root" && !constructor_gui_test.GetComponent<click_tester>().down)
                            {
                                if (hit.collider.gameObject.name != "root" && hit.collider.transform.parent.gameObject.name != "root" || hit.collider.transform.parent.gameObject.name == "root" && hit.collider.gameObject.name != "joint")
                                {
                                    temp_hit_obj = hit.collider.transform.gameObject;

                                    if (hit.collider.gameObject.name == "joint")
                                    {
                                        if (hit.collider.transform.parent.gameObject.name == "owheel")
                                        {
                                            temp_obj = hit.collider.transform.parent.parent.gameObject;
                                        }
                                        else
                                        {
                                            temp_obj = hit.collider.transform.parent.gameObject;
                                        }
                                    }
                                    else
                                    {
                                        if (hit.collider.gameObject.name == "owheel")
                                        {
                                            temp_obj = hit.collider.transform.parent.gameObject;
                                        }
                                        else
                                        {
                                            temp_obj = hit.collider.transform.gameObject;
                                        }
                                    }
                                    print(temp_obj.name);
                                    if (temp_obj != null)
                                    {
                                        ClearPaint();
                                    }
                                    print(temp_obj.name);
                                    PaintForDestroy();
                                }
                            }
						}
					}
				}
			}
		}


		//конец режима удаления обьектов

		if (state == "recenter") {
			if (Application.isEditor) {
				if (Input.GetMouseButtonDown (0)) {
					ray = cam.ScreenPointToRay (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 5f));
					Physics.Raycast (ray, out hit);
					print ("buton");
					// Any collider under the root, or the root itself, can become the camera
					// target. For a joint, its owning part is sent instead.
					if (hit.collider != null && hit.transform.root.name == "root" || hit.collider != null && hit.transform.name == "root") {

						if (hit.collider.transform.name == "joint") {
							orbit_cam.SendMessage ("NewTarget", hit.collider.transform.parent, SendMessageOptions.DontRequireReceiver);
						} else {
							orbit_cam.SendMessage ("NewTarget", hit.collider.transform, SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			} else {
				if (Input.touchCount == 1) {
					if (Input.GetTouch (0).phase == TouchPhase.Began) {
						ray = cam.ScreenPointToRay (new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, 5f));
						Physics.Raycast (ray, out hit);
						if (hit.collider != null && hit.transform.root.name == "root" || hit.collider != null && hit.transform.name == "root") {
							if (hit.collider.transform.name == "joint") {
							
								orbit_cam.SendMessage ("NewTarget", hit.collider.transform.parent, SendMessageOptions.DontRequireReceiver);
							} else {
								orbit_cam.SendMessage ("NewTarget", hit.collider.transform, SendMessageOptions.DontRequireReceiver);
							}
						}
					}
				}
			}
		}



		// Arrow keys and space go to every component under the root that has the named method.
		// Down sends "go" and up sends "go_back", the same messages as the on-screen buttons.
		if (state == "game") {
			if (Input.GetKeyDown ("down")) {
				root_obj.BroadcastMessage ("go", true, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetKeyUp ("down")) {
				root_obj.BroadcastMessage ("go", false, SendMessageOptions.DontRequireReceiver);
			}

			if (Input.GetKeyDown ("up")) {
				root_obj.BroadcastMessage ("go_back", true, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetKeyUp ("up")) {
				root_obj.BroadcastMessage ("go_back", false, SendMessageOptions.DontRequireReceiver);
			}

			if (Input.GetKeyDown ("left")) {
				root_obj.BroadcastMessage ("turnleft", true, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetKeyUp ("left")) {
				root_obj.BroadcastMessage ("turnleft", false, SendMessageOptions.DontRequireReceiver);
			}

			if (Input.GetKeyDown ("right")) {
				root_obj.BroadcastMessage ("turnright", true, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetKeyUp ("right")) {
				root_obj.BroadcastMessage ("turnright", false, SendMessageOptions.DontRequireReceiver);
			}

			if (Input.GetKeyDown ("space")) {
				root_obj.BroadcastMessage ("fireEnd", true, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetKeyUp ("space")) {
				root_obj.BroadcastMessage ("fireEnd", false, SendMessageOptions.DontRequireReceiver);
			}
		}
		//конец
	}

	/// <summary>
	/// Turns the preview 90° about its own z axis; `Create` later takes the rotation from the
	/// preview.
	/// </summary>
	public void rotate(){       // вращения обьекта на 90 градусов по кнопке
		

		if (state == "constructor" && temp_obj != null) {

			temp_obj.transform.Rotate (0f, 0f, 90f, Space.Self);
			inst_rotation = temp_obj.transform.rotation;
		}


	}
    public void rotate_ten()    // плавное вращение обьекта по кнопке
    {


        if (state == "constructor" && temp_obj != null)
        {

            temp_obj.transform.Rotate(0f, 0f, 10f, Space.Self);
            inst_rotation = temp_obj.transform.rotation;
        }


    }

    //     ---|-------------------------------------             Фуункции для работы с пользовательским  GUI     -------------------------------------|---
    public void RecenterCamera()                                        // переключения камеры на центр машины по кнопке на экране
    {
        if (state == "constructor")
        {
            state = "recenter";
            recenter_button_text.text = back_text;
            constructor_gui.gameObject.SetActive(false);
            recenter_help.SetActive(true);
        }
        else if (state == "recenter")
        {
            state = "constructor";
            recenter_button_text.text = zooming_text;
            constructor_gui.gameObject.SetActive(true);
            recenter_help.SetActive(false);
        }
    }

    public void ShareImage()                                                        // метод шаринга скриншога экрана
    {
        // While a capture is running the GUI is hidden, so a second press during that time is
        // ignored.
        if (root_gui.gameObject.activeInHierarchy == true)
        {
            StartCoroutine(CaptureAndShare());
        }
    }

    /// <summary>
    /// The GUI is hidden and the frame is awaited to its end, so `ReadPixels` copies the rendered
    /// scene without UI. The texture is destroyed right after the share call returns.
    /// </summary>
    IEnumerator CaptureAndShare()
    {
        root_gui.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        AndroidSocialGate.StartShareIntent(share_text, "http://play.google.com/store/apps/details?id=com.example.constructor", tex, string.Empty);
        Destroy(tex);
        root_gui.gameObject.SetActive(true);
    }

    /// <summary>
    /// After a 0.2 s delay, makes one list button per prefab in `objs` and passes each its index
    /// through "SetIndex". It then restores the "temp" autosave if one exists, or else asks about
    /// the tutorial.
    /// </summary>
    IEnumerator CreateButtons()                         // Корутиан для конструктора деталей(отрисовка созданых кнопок)
	{		
        print("createButtons");
        yield return new WaitForSeconds(0.2f);

		if (temp_obj != null) {
			Destroy (temp_obj);
		}

		// `temp_obj` only holds each new button for a moment and is set back to null, so no
		// preview is left behind.
		for (int i = 0; i < objs.Length; i++) {
			temp_obj = Instantiate<GameObject>(button_example);
			temp_obj.transform.SetParent (buttons_area);

			// `SetParent` keeps world scale by default, so the local scale is put back to 1 under
			// the canvas.
			temp_obj.GetComponent<RectTransform> ().localScale = Vector3.one;

			temp_obj.transform.Find ("Image").GetComponent<Image> ().sprite = objs [i].GetComponent<menu_image> ().img;
            temp_obj.transform.Find("Text").GetComponent<Text>().text = local.units_names[objs[i].GetComponent<menu_image>().my_id];
			temp_obj.SendMessage ("SetIndex", i, SendMessageOptions.DontRequireReceiver);
			temp_obj = null;
		}

        if (!Directory.Exists(Application.persistentDataPath + "/saves"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/saves");
        }

        if (File.Exists(Application.persistentDataPath + "/saves/" + "temp" + ".gn"))
        {
            StartCoroutine(Loading("temp"));
        }
        else
        {
            help_q_winndow.SetActive(true);
            state = "help_q";
        }
	}

	/// <summary>
	/// Scrolls the parts list to the top after 0.1 s; a vertical normalized position of 1 is the
	/// top.
	/// </summary>
	IEnumerator mov(){
		
		yield return new WaitForSeconds (0.1f);
		scroll.verticalNormalizedPosition = 1f;

	}
	//Рестарт уровня
	public void ReloadLevel() {

		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);

	}
	//конец рестарта

	public void StartGame(){            // метод начала игры
		// The current machine is saved as "temp" first, so the next scene load (for example
		// `ReloadLevel`) restores it through `CreateButtons`.
		if (state == "constructor") {

            car_name = "temp";

            if (File.Exists(Application.persistentDataPath + "/saves/" + "temp" + ".gn"))
            {
                File.Delete(Application.persistentDataPath + "/saves/" + "temp" + ".gn");
            }

            SaveCar();

			aud.PlayOneShot(start_sound, 0.7f);
			constructor_gui.gameObject.SetActive (false);
			game_gui.gameObject.SetActive (true);

            recenter_button.SetActive(false);

			// The root stays kinematic while building, so parts don't fall; switching it off and
			// waking it lets physics start at once.
			root_body.isKinematic = false;
			root_body.WakeUp ();
			
			orbit_cam.SendMessage ("StartGame", SendMessageOptions.DontRequireReceiver);
			root_obj.BroadcastMessage("NewParent", SendMessageOptions.DontRequireReceiver);
            

            // Placement is disabled and the preview removed, so nothing can be spawned while
            // driving.
            can_create = false;
			if (temp_obj != null) {
				Destroy (temp_obj);
			} 
			respawner.SendMessage ("StartGame", SendMessageOptions.DontRequireReceiver);
			state = "game";
		}
	}

	/// <summary>
	/// These bridges let held UI buttons pass their pressed state (true on press, false on release)
	/// to every component under the root.
	/// </summary>
	public void TFire(bool s){
		root_obj.BroadcastMessage ("fire", s, SendMessageOptions.DontRequireReceiver);
	}
	public void FireEnd(bool s){
		root_obj.BroadcastMessage ("fireEnd", s, SendMessageOptions.DontRequireReceiver);
        
	}

	public void Rool(bool r){
		root_obj.BroadcastMessage ("go", r, SendMessageOptions.DontRequireReceiver);
	}
	public void RoolBack(bool b){
		root_obj.BroadcastMessage ("go_back", b, SendMessageOptions.DontRequireReceiver);
	}
	public void TurnLeft(bool l){
		root_obj.BroadcastMessage ("turnleft", l, SendMessageOptions.DontRequireReceiver);
	}
	public void TurnRight(bool r){
		root_obj.BroadcastMessage ("turnright", r, SendMessageOptions.DontRequireReceiver);
	}
	public void FunUp(bool r){
		root_obj.BroadcastMessage ("fun_up", r, SendMessageOptions.DontRequireReceiver);
	}
	public void FunDowm(bool b){
		root_obj.BroadcastMessage ("fun_down", b, SendMessageOptions.DontRequireReceiver);
	}



	//конец  пользовательского GUI
	// Конструктор


	public void CanCreate (bool c){
		
		// Placement permission from the UI, used up by the next successful `Create`.
		can_create = c;
	}

    /// <summary>
    /// Does nothing outside constructor mode. The index must be valid for both `objs` and
    /// `objs_prewievs`. Removing the old preview makes the next joint hit show the new part.
    /// </summary>
    public void Changeobj(int index)            // Метод для смены выбранного обьекта
    {
		if (state == "constructor") {
			if(temp_obj != null){
				Destroy (temp_obj);
			}


			obj = objs [index];
			obj_priwiev = objs_prewievs [index];

			obj_image.sprite = obj.GetComponent<menu_image> ().img;
		}
	}


	/// <summary>
	/// In constructor mode, this replaces the preview with the real prefab at the joint's position
	/// and the preview's rotation, and makes it a child of the joint's parent, which is the part
	/// that owns the joint.
	/// </summary>
	public void Create () {
		if (state == "constructor") {

			if (temp_obj != null && can_create) {

				inst_rotation = temp_obj.transform.rotation;
				Destroy (temp_obj);
				temp_obj = Instantiate (obj, temp_hit_obj.GetComponent<Collider> ().transform.position, inst_rotation) as GameObject;



				temp_obj.transform.parent = temp_hit_obj.transform.parent;

				// The "(Clone)" suffix is dropped so the name matches the prefab; saving, loading
				// and the "joint"/"owheel" checks all compare names.
				temp_obj.name = obj.name;
				// Cleared so the next joint hit spawns a fresh preview instead of moving the
				// placed part.
				temp_obj = null;
				can_create = false;
			}
		}

		// In destroy mode, this removes the marked part along with all its children. `renders` is
		// cleared so `ClearPaint` doesn't touch renderers of the destroyed part.
		if (state == "destroy") {



			Destroy (temp_obj);
			renders = null;
		}


	
	}

    /// <summary>
    /// Switches between destroy and constructor modes. During the tutorial it only swaps the two
    /// button labels, so the tutorial can show the toggle without changing mode.
    /// </summary>
    public void destr()             // Метод перевода конструктора в резим удаления обьектов
    {
        if (state != "help")
        {
            if (state == "destroy")
            {
                ClearPaint();
                renders = new Renderer[0];
                temp_obj = null;
                button_state_text.text = destroy_text;
                build_del_text.text = build_text;
                state = "constructor";
            }
            else
            {
                button_state_text.text = building_text;
                build_del_text.text = destroing_text;
                state = "destroy";

                if (temp_obj != null)
                {
                    Destroy(temp_obj);
                }
            }
        }
        else
        {
            if (button_state_text.text == destroy_text)
            {
                button_state_text.text = building_text;
                build_del_text.text = destroing_text;
            }
            else
            {
                button_state_text.text = destroy_text;
                build_del_text.text = build_text;
            }
        }
        print(state);
	}

	/// <summary>
	/// Puts the single saved `startColor` back on every renderer of the last marked part.
	/// </summary>
	void ClearPaint(){
        print("clearPaint");
		if (renders != null) {
			foreach (Renderer r in renders) {
				r.material.color = startColor;

			}
		}
	}

	/// <summary>
	/// Reading `material` gives each renderer its own material instance, so painting red leaves the
	/// shared prefab material unchanged.
	/// </summary>
	void PaintForDestroy(){
        print("paintForDestroy");
		if (temp_obj != null) {
			renders = temp_obj.GetComponentsInChildren<Renderer> ();
            if (renders.Length > 0)
            {
                startColor = renders[0].material.color;
            }

			foreach (Renderer r in renders) {
				r.material.color = Color.red;
			}

		}

	}

    //       ---|---------------------------    функции для сохранения и загрузки обьектов  ---------------------------------|---
    public void Remove (string t){          // метод удаления сейва и его фото
        // Removes the save file and its thumbnail; `File.Delete` doesn't throw when a file is
        // missing.
        File.Delete(Application.persistentDataPath + "/saves/" + t + ".gn");
        File.Delete(Application.persistentDataPath + "/saves/" + t + ".jpg");

    }

	/// <summary>
	/// Opens the name dialog; it only works from constructor mode, and the mode returns to
	/// "constructor" in `SaveCar`.
	/// </summary>
	public void Save(){                     // метод открытия окна сохранения конструткора    
		if (state == "constructor") {
			state = "save";
			save_gui.gameObject.SetActive (true);
			constructor_gui.gameObject.SetActive (false);
            recenter_button.SetActive(false);
			input.Select ();
			input.ActivateInputField ();

		}
	}
	public void EnterEnded(){
	
		// An empty name is saved as "def". An existing save with the same name is deleted,
		// together with its thumbnail, before a new one is written.
		car_name = input.text;
        if(car_name == string.Empty){
			car_name = "def";


		}
        if (!Directory.Exists(Application.persistentDataPath + "/saves"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/saves");
        }
        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/saves/");
        FileInfo[] info = dir.GetFiles();

        foreach (FileInfo f in info)
        {
            if (f.Name == car_name + ".gn")
            {
                File.Delete(f.FullName);
                File.Delete(Application.persistentDataPath + "/saves/" + Path.GetFileNameWithoutExtension(f.Name) + ".jpg");
            }
        }
		StartCoroutine (CaptureScren ());
	}
	/// <summary>
	/// Hides the GUI for one frame, writes a JPEG thumbnail at quality 60 under the car name, then
	/// writes the save data.
	/// </summary>
	public IEnumerator CaptureScren()
	{
		root_gui.gameObject.SetActive (false);
		yield return new WaitForEndOfFrame ();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D (width, height, TextureFormat.RGB24, false);
		tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		tex.Apply ();

		byte[] byt = tex.EncodeToJPG (60);
		Destroy (tex);
		File.WriteAllBytes (Application.persistentDataPath+ "/saves/" + car_name + ".jpg", byt);
		root_gui.gameObject.SetActive (true);
		SaveCar ();
	}
		
	/// <summary>
	/// Each transform under the root becomes one record, and its parent is stored as an index into
	/// the same array. For example, with [root, A, joint, B] where B is a child of A, `object_tupe`
	/// becomes [root, A, null, B] and `chaild_of` becomes [0, 0, 0, 1]; the joint's slot keeps its
	/// defaults.
	/// </summary>
	public void SaveCar(){
		all_transforms = root_obj.GetComponentsInChildren<Transform> ();
		print (all_transforms.Length);

		obj_count = all_transforms.Length;
		object_tupe = new string[obj_count];
		obj_pos_x = new float[obj_count];
		obj_pos_y = new float[obj_count];
		obj_pos_z = new float[obj_count];
		obj_rot_x = new float[obj_count];
		obj_rot_y = new float[obj_count];
		obj_rot_z = new float[obj_count];
		chaild_of = new int[obj_count];
		ids = new int[obj_count];
       
        foreach (Transform o in all_transforms) {
			ids [id] = id;
            if (o.name != "joint")
            {
                object_tupe[id] = o.name;
				obj_pos_x [id] = o.position.x;
				obj_pos_y [id] = o.position.y;
				obj_pos_z [id] = o.position.z;					
				obj_rot_x [id] = o.eulerAngles.x;
				obj_rot_y [id] = o.eulerAngles.y;
				obj_rot_z [id] = o.eulerAngles.z;
                // The parent is found by a linear scan, so a save costs time that grows with the
                // square of the transform count.
                for (int p = 0; p < obj_count; p++)
                {
                    if (o.parent != null && o.parent == all_transforms[p])
                    {
                        chaild_of[id] = p;

                        break;
                    }
                }
			}
            

            id++;

                        
        }

		// Reset so the next save starts writing at index 0.
		id = 0;
		machine obj_save = new machine ();
		obj_save.obj_count = obj_count;
		obj_save.object_tupe = object_tupe;
		obj_save.obj_pos_x = obj_pos_x;
		obj_save.obj_pos_y = obj_pos_y;
		obj_save.obj_pos_z = obj_pos_z;
		obj_save.obj_rot_x = obj_rot_x;
		obj_save.obj_rot_y = obj_rot_y;
		obj_save.obj_rot_z = obj_rot_z;
		obj_save.chaild_of = chaild_of;

		// `File.Create` overwrites any file with that name. The stream stays open until `Close`,
		// so an exception from `Serialize` would leave it open.
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file;
		file = File.Create (Application.persistentDataPath + "/saves/" + car_name + ".gn");
		bf.Serialize (file, obj_save);
		file.Close ();

        save_gui.gameObject.SetActive(false);
        constructor_gui.gameObject.SetActive(true);
        recenter_button.SetActive(true);
        orbit_cam.SendMessage("StartGame", SendMessageOptions.DontRequireReceiver);
        // Every save path, including the autosave in `StartGame`, ends here in constructor mode.
        // `StartGame` then sets "game" right after this call.
        state = "constructor";
    }

    //       ---|---------------------------    окно загрузки обьектов  ---------------------------------|---

    public void Load()                              // метод создания окна загрузки
    {
        if (state == "constructor") {
            state = "load";
            constructor_gui.gameObject.SetActive(false);
            recenter_button.SetActive(false);

            // `Destroy` takes effect only at the end of the frame, so `childCount` and the indices
            // stay the same while this loop runs.
            for (int i = 0; i < buttons_scroll.childCount; i++)
            {
                Destroy(buttons_scroll.GetChild(i).gameObject);
            }

            if (!Directory.Exists(Application.persistentDataPath + "/saves"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/saves");
            }
            DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/saves/");
            FileInfo[] info = dir.GetFiles();
            foreach (FileInfo f in info)
            {
                

                if (f.Extension == ".gn" && Path.GetFileNameWithoutExtension(f.Name) != "temp")
                {
                    load_temp_button = Instantiate<GameObject> (this.load_button);
					load_temp_button.transform.SetParent (buttons_scroll);
					load_temp_button.transform.Find ("Text").GetComponent<Text> ().text = Path.GetFileNameWithoutExtension(f.Name);
                    // `LoadImage` resizes the 2×2 texture to the JPEG's real size. A save with no
                    // thumbnail file makes `ReadAllBytes` throw.
                    Texture2D imageTexture = new Texture2D(2, 2);
                    imageTexture.LoadImage(File.ReadAllBytes(Application.persistentDataPath + "/saves/" + Path.GetFileNameWithoutExtension(f.Name) + ".jpg"));
                    Sprite m_spriteToUse = Sprite.Create(imageTexture, new Rect(0, 0, imageTexture.width, imageTexture.height), new Vector2(0.5f, 0.5f));
					load_temp_button.transform.Find ("Image").GetComponent<Image> ().sprite = m_spriteToUse;
					load_temp_button.GetComponent<load_button> ().target_file = Path.GetFileNameWithoutExtension(f.Name);
                }

            }
            load_gui.gameObject.SetActive(true);
            // This counts every file in the folder, thumbnails and the autosave included. For
            // example, a lone "temp.gn" gives 1 and shows the message, while "a.gn" plus "a.jpg"
            // gives 2 and shows the list.
            if (info.Length < 2)
            {

                load_gui.gameObject.SetActive(false);
                constructor_gui.gameObject.SetActive(true);
                state = "mes";
                mes.gameObject.SetActive(true);
            }
        }
	}

    /// <summary>
    /// Closes the load list, shows the constructor again and returns to constructor mode.
    /// </summary>
    public void CenselLoad()                                    // метод выхода из окна загрузки
    {
        constructor_gui.gameObject.SetActive(true);
        load_gui.gameObject.SetActive(false);
        recenter_button.SetActive(true);
        orbit_cam.SendMessage("StartGame", SendMessageOptions.DontRequireReceiver);
        state = "constructor";
    }

	/// <summary>
	/// Clears the machine, then rebuilds it one record at a time, waiting 0.01 s after each spawn,
	/// so the load is spread over many frames.
	/// </summary>
	public IEnumerator Loading(string file_load)                // сама загрузка обьектов        
	{
        print("load");
		constructor_gui.gameObject.SetActive (true);
		load_gui.gameObject.SetActive (false);
		if (temp_obj != null) {
			Destroy (temp_obj);
		}
		// Joints directly under the root are kept, so the bare root keeps its attach points.
		for(int i = 0; i < root_obj.transform.childCount; i++){
            if (root_obj.transform.GetChild(i).name == "joint")
            {
                continue;
            }
            Destroy(root_obj.transform.GetChild(i).gameObject);
		}


		if (File.Exists (Application.persistentDataPath+ "/saves/" + file_load + ".gn")) {
			BinaryFormatter bf = new BinaryFormatter ();
			bf.Binder = new SaveBinder ();
			FileStream file;
			file = File.Open (Application.persistentDataPath+ "/saves/" + file_load + ".gn", FileMode.Open);
			machine obj_save = (machine)bf.Deserialize (file);
			file.Close ();

			all_transforms = null;
        
            
			// Records whose name matches no prefab in `objs`, such as the null joint slots, create
			// nothing.
			for (int i = 0; i < obj_save.obj_count; i++) {
    
				foreach (GameObject m in objs) {
                    
					if (m.name == obj_save.object_tupe [i]) {
                        
						temp_obj = Instantiate (m, Vector3.zero, Quaternion.identity) as GameObject;
                        yield return new WaitForSeconds(0.01f);
                        
                        temp_obj.name = m.name;
						temp_obj.transform.position = new Vector3 (obj_save.obj_pos_x [i], obj_save.obj_pos_y [i], obj_save.obj_pos_z [i]);
						temp_obj.transform.eulerAngles = new Vector3 (obj_save.obj_rot_x [i], obj_save.obj_rot_y [i], obj_save.obj_rot_z [i]);



						// The hierarchy is gathered again after each spawn. Parent indices only
						// line up when the rebuilt order matches the saved one, which holds when
						// records come back parent-before-child in the same order.
						all_transforms = root_obj.GetComponentsInChildren<Transform>();
                        for (int j = 0; j < all_transforms.Length; j++) {
                            
							
							// A parent index with no matching transform leaves the part unparented
							// at the scene's top level.
							if (obj_save.chaild_of [i] == j) {
								temp_obj.transform.parent = all_transforms [j];
                               
							}
                        }
						temp_obj = null;

                        

					}

				}
			}
		} else {
			// A missing save file shows the message window and stops here; `PonMes` returns to
			// constructor mode.
			state = "mes";
			mes.gameObject.SetActive (true);
			yield break;
		}
		all_transforms = null;
		recenter_button.SetActive(true);
		state = "constructor";
		// Runs after `state` is "constructor", so the first part gets selected.
		Changeobj (0);


	}

    public void PonMes() 
    {
        // Closes the message window and returns to constructor mode.
        state = "constructor";
        mes.gameObject.SetActive(false);
        recenter_button.SetActive(true);
    }

    private void ClearClass(){
		machine obj_save = new machine ();
		obj_save.obj_count = 0;
		obj_save.object_tupe = null;
		obj_save.obj_pos_x = null;
		obj_save.obj_pos_y = null;
		obj_save.obj_pos_z = null;
		obj_save.obj_rot_x = null;
		obj_save.obj_rot_y = null;
		obj_save.obj_rot_z = null;
		obj_save.chaild_of = null;
	}
}
