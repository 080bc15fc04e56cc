;; front12: the engine's side of IEngine, run by alnerex and loaded by MCFront12 at start-up.
;; The regions live in the core's node map; the math of a region, a form such as
;; (define x 3), (define (f y) (+ y 1)) or (eval (+ x 1)), is compiled into a closure over
;; the dependency manager's environment that calls the built-in function table (McdRun.values)
;; by name, and the product's operator functions (Elveno.Core, Elveno.Matrix) for + - * / ^;
;; depman orders the recalculation.

(in-package "front12")

(setf *core* nil)
(setf *nodes* nil)
(setf *engine-id* 0)
(setf *synchronous-callbacks* nil)
(setf *notify* nil)
(setf *handle-factory* nil)
(setf *logger* nil)

;; ---- compiling math: each expression becomes (lambda (env locals) value) ----

(setf compile-list
  (lambda (xs) (if xs (cons (compile-expr (car xs)) (compile-list (cdr xs))) nil)))

(setf eval-list
  (lambda (fs env locals)
    (if fs (cons (apply (car fs) env locals nil) (eval-list (cdr fs) env locals)) nil)))

(setf compile-var
  (lambda (name) (lambda (env locals) (dotnet.Lookup *core* env locals name))))

(setf compile-const
  (lambda (v) (lambda (env locals) v)))

(setf compile-call
  (lambda (name fs)
    (lambda (env locals) (dotnet.Call *core* env locals name (eval-list fs env locals)))))

;; Solve blocks, (solveblock (constraint...) (Find x y)), and symbolic evaluations,
;; (symeval (symbolic (keyword...) e)), forms the core's Scan (*scan*) marks, are compiled by the core.
(setf compile-expr
  (lambda (x)
    (if (dotnet.IsList *core* x)
        (if (dotnet.IsBlock *core* *scan* x)
            (dotnet.CompileBlock *core* x compile-expr)
            (compile-call (dotnet.Name *core* (car x)) (compile-list (cdr x))))
        (if (dotnet.IsSymbol *core* x)
            (compile-var (dotnet.Name *core* x))
            (compile-const (dotnet.Constant *core* x))))))

(setf compile-function
  (lambda (params body) (lambda (env locals) (dotnet.Function *core* params body))))

;; ---- regions: the depman action of a region's form ----

(setf make-action
  (lambda (name body)
    (Engine.LispEval (if name (dotnet.Names *core* (cons name nil)) nil)
      (lambda (env)
        (handler-case (dotnet.Result *core* name (apply body env nil nil))
          (error (e) (error-dict-from-object e))))
      nil)))

(setf define-action
  (lambda (target e)
    (if (dotnet.IsList *core* target)
        (make-action (dotnet.Name *core* (car target))
                     (compile-function (cdr target) (compile-expr e)))
        (make-action (dotnet.Name *core* target) (compile-expr e)))))

(setf region-action
  (lambda (form)
    (if (dotnet.IsList *core* form)
        (if (dotnet.Named *core* (car form) "define")
            (define-action (car (cdr form)) (car (cdr (cdr form))))
            (if (dotnet.IsSymbolicDefinition *core* form)
                (define-action (car (cdr form)) form)
                (if (dotnet.Named *core* (car form) "eval")
                    (make-action nil (compile-expr (car (cdr form))))
                    (make-action nil (compile-expr form)))))
        (make-action nil (compile-expr form)))))

;; Replaces the math of region h: its old computation goes, the new one is ordered by depman.
(setf set-math
  (lambda (h expr priority)
    (progn
      (dotnet.DeleteCENodes *nodes* h)
      (if expr
          (dotnet.NewCENode *nodes* h priority nil (region-action (read-with-region-id h expr)))
          nil))))

(setf add-region
  (lambda (h hnew mode expr priority)
    (progn (dotnet.InsertFrontNode *nodes* h hnew mode)
           (set-math hnew expr priority)
           hnew)))

(setf add-aggregate
  (lambda (h hnew mode parent children priority)
    (progn (add-region h hnew mode parent priority)
           (add-children hnew children priority))))

;; An aggregate's children are sub-regions of it, whose definitions its math sees.
(setf add-children
  (lambda (h children priority)
    (progn (dotnet.AddChildren *core* h children *handle-factory*
             (lambda (hc text) (add-region h hc Engine.IMode.CHILD text priority)))
           h)))

;; ---- the document log (when the engine has a logger): edits and values as script commands ----

(setf log-cursor
  (lambda (h after) (if *logger* (dotnet.LogCursor *logger* h after) nil)))
(setf log-added
  (lambda (command expr valuespec hnew) (if *logger* (dotnet.LogAdded *logger* command expr valuespec hnew) nil)))
(setf log-value
  (lambda (h v) (progn (if *logger* (dotnet.LogValue *logger* h v) nil) v)))

(setf set-region-value
  (lambda (h valuespec)
    (dotnet.NewCENode *nodes* h 0 nil (Engine.LispEval nil (lambda (env) valuespec) nil))))

;; ---- IEngine ----

(setf iengine/initialize
  (lambda (core id hf)
    (progn
      (setf *core* core)
      (setf *nodes* (dotnet.get_Nodes core))
      (setf *engine-id* id)
      (setf *handle-factory* hf)
      (dotnet.Operator core "+" Elveno.Core.add)
      (dotnet.Operator core "-" Elveno.Core.sub)
      (dotnet.Operator core "neg" Elveno.Core.neg)
      (dotnet.Operator core "*" Elveno.Matrix.mult)
      (dotnet.Operator core "/" Elveno.Matrix.div)
      (dotnet.Operator core "^" Elveno.Matrix.pwr)
      (dotnet.AddNodeCallback *depman*
        (lambda (client h s) (dotnet.Notify *core* *notify* client s)))
      (dotnet.SetAutoCalc *depman* t)
      (dotnet.StartWorkers *depman* 1))))

(setf iengine/add-after
  (lambda (h expr priority hnew)
    (progn (log-cursor h t) (add-region h hnew Engine.IMode.AFTER expr priority)
           (log-added "add-after" expr nil hnew))))
(setf iengine/add-before
  (lambda (h expr priority hnew)
    (progn (log-cursor h False) (add-region h hnew Engine.IMode.BEFORE expr priority)
           (log-added "add-before" expr nil hnew))))
(setf iengine/add-child
  (lambda (h expr priority hnew) (add-region h hnew Engine.IMode.CHILD expr priority)))
(setf iengine/add-after-and-set
  (lambda (h expr priority valuespec hnew)
    (progn (log-cursor h t) (add-region h hnew Engine.IMode.AFTER nil priority) (set-region-value hnew valuespec)
           (log-added "add-after" expr valuespec hnew))))
(setf iengine/add-before-and-set
  (lambda (h expr priority valuespec hnew)
    (progn (log-cursor h False) (add-region h hnew Engine.IMode.BEFORE nil priority) (set-region-value hnew valuespec)
           (log-added "add-before" expr valuespec hnew))))
(setf iengine/add-child-and-set
  (lambda (h expr priority valuespec hnew)
    (progn (add-region h hnew Engine.IMode.CHILD nil priority) (set-region-value hnew valuespec))))
(setf iengine/add-region-after
  (lambda (h hnew) (add-region h hnew Engine.IMode.AFTER nil 0)))
(setf iengine/add-region-before
  (lambda (h hnew) (add-region h hnew Engine.IMode.BEFORE nil 0)))
(setf iengine/add-aggregate-after
  (lambda (h parent children priority hnew) (add-aggregate h hnew Engine.IMode.AFTER parent children priority)))
(setf iengine/add-aggregate-before
  (lambda (h parent children priority hnew) (add-aggregate h hnew Engine.IMode.BEFORE parent children priority)))
(setf iengine/add-aggregate-after-and-set
  (lambda (h parent children priority valuespec hnew)
    (progn (add-region h hnew Engine.IMode.AFTER nil priority) (set-region-value hnew valuespec)
           (add-children hnew children priority))))
(setf iengine/add-aggregate-before-and-set
  (lambda (h parent children priority valuespec hnew)
    (progn (add-region h hnew Engine.IMode.BEFORE nil priority) (set-region-value hnew valuespec)
           (add-children hnew children priority))))

(setf iengine/move-after (lambda (h1 h2) (dotnet.MoveFrontNode *nodes* h1 h2 Engine.IMode.AFTER)))
(setf iengine/move-before (lambda (h1 h2) (dotnet.MoveFrontNode *nodes* h1 h2 Engine.IMode.BEFORE)))
(setf iengine/adopt (lambda (parent child) (dotnet.MoveFrontNode *nodes* parent child Engine.IMode.CHILD)))
(setf iengine/remove (lambda (h) (dotnet.RemoveFrontNode *nodes* h False)))
(setf iengine/update (lambda (h expr priority) (set-math h expr priority)))
(setf iengine/replace (lambda (h expr priority) (set-math h expr priority)))
;; The value read from valuespec (2.5, "text", (op_matrix rows cols ...)) becomes what region h defines.
(setf iengine/set-value
  (lambda (h valuespec) (set-math h (dotnet.ValueForm *core* (iengine/get-defined h) valuespec) 0)))

(setf iengine/set-priority (lambda (h p) (dotnet.SetPriority *core* h p)))
(setf iengine/get-priority (lambda (h) (dotnet.GetPriority *core* h)))
(setf iengine/set-auto-calc (lambda (b) (dotnet.SetAutoCalc *depman* b)))
(setf iengine/set-synchronous-callbacks (lambda (b) (setf *synchronous-callbacks* b)))
(setf iengine/get-synchronous-callbacks (lambda () *synchronous-callbacks*))
(setf iengine/treat-as-ready
  (lambda (h) (if (dotnet.CENode *core* h) (dotnet.TreatAsReady *depman* (dotnet.CENode *core* h)) nil)))
(setf iengine/protect-region-value
  (lambda (h) (progn (dotnet.LockCENodes *nodes* h) (dotnet.Mark *core* "protected" h t))))
(setf iengine/is-region-value-protected (lambda (h) (dotnet.IsMarked *core* "protected" h)))
(setf iengine/permit-event-callbacks
  (lambda (h b) (dotnet.Mark *core* "no-callbacks" h (if b False t))))
(setf iengine/event-callbacks-permitted
  (lambda (h) (if (dotnet.IsMarked *core* "no-callbacks" h) False t)))

(setf iengine/get-value-sync (lambda (h) (log-value h (dotnet.Value *core* h t))))
(setf iengine/get-value-async (lambda (h) (dotnet.Value *core* h False)))
(setf iengine/peek-value (lambda (h) (dotnet.Value *core* h False)))
(setf iengine/get-value-at (lambda (h name) (dotnet.ValueAt *core* h name t depman.ResolveMode.AT)))
(setf iengine/get-value-at-async (lambda (h name) (dotnet.ValueAt *core* h name False depman.ResolveMode.AT)))
(setf iengine/get-value-after (lambda (h name) (dotnet.ValueAt *core* h name t depman.ResolveMode.AT_OR_BEFORE)))
(setf iengine/get-value-after-async (lambda (h name) (dotnet.ValueAt *core* h name False depman.ResolveMode.AT_OR_BEFORE)))
(setf iengine/get-value-before (lambda (h name) (dotnet.ValueAt *core* h name t depman.ResolveMode.BEFORE)))
(setf iengine/get-value-before-async (lambda (h name) (dotnet.ValueAt *core* h name False depman.ResolveMode.BEFORE)))
(setf iengine/get-last-available (lambda (name) (dotnet.LastAvailable *core* name t)))
(setf iengine/get-last-available-async (lambda (name) (dotnet.LastAvailable *core* name False)))
(setf iengine/is-bound-at
  (lambda (h name) (if (dotnet.CENode *core* h) (dotnet.IsBoundAt *depman* (dotnet.CENode *core* h) name) 0)))
(setf iengine/get-defined
  (lambda (h) (if (dotnet.CENode *core* h) (dotnet.GetDefined *depman* (dotnet.CENode *core* h)) nil)))
(setf iengine/get-dependencies
  (lambda (h) (if (dotnet.CENode *core* h) (dotnet.GetDependencies *depman* (dotnet.CENode *core* h)) nil)))
(setf iengine/get-dependents
  (lambda (name h) (if (dotnet.CENode *core* h) (dotnet.GetDependents *depman* name (dotnet.CENode *core* h)) nil)))
(setf iengine/get-definition
  (lambda (name h)
    (if (dotnet.CENode *core* h)
        (dotnet.GetFrontNode *nodes* (dotnet.GetDefinition *depman* name (dotnet.CENode *core* h)))
        0)))

(setf iengine/children (lambda (h) (dotnet.Children *core* h)))
(setf iengine/child-count (lambda (h) (dotnet.GetChildren *nodes* h nil)))
(setf iengine/child (lambda (h i) (dotnet.GetChild *nodes* h i)))
(setf iengine/parent (lambda (h) (dotnet.GetParent *nodes* h)))
(setf iengine/get-top-nodes (lambda () (dotnet.TopNodes *core*)))
;; Every region's form is evaluated as it stands (NodeType AUTO_EVAL_ON): no call sets another mode.
(setf iengine-unstable/get-node-type (lambda (h) 0))

(setf iengine/enable-threading (lambda (b) (if b (dotnet.StartWorkers *depman* 1) (dotnet.StopWorkers *depman*))))
(setf iengine/start-workers (lambda () (dotnet.StartWorkers *depman* 1)))
(setf iengine/stop-workers (lambda () (dotnet.StopWorkers *depman*)))
(setf iengine/set-num-threads (lambda (n) (dotnet.SetNumThreads *depman* n)))
(setf iengine/wait-up-to-date (lambda (timeout) (dotnet.WaitUpToDate *depman* timeout)))
(setf iengine/recalculate-all (lambda () (dotnet.RecalculateAll *core*)))
(setf iengine/unload (lambda () (dotnet.StopWorkers *depman*)))

(setf iengine/get-option (lambda (name) (dotnet.GetOption *core* name)))
(setf iengine/set-option (lambda (name v) (dotnet.SetOption *core* name v)))
(setf iengine/set-options
  (lambda (o) (dotnet.SetOptions *core* o)))
(setf iengine/request-echo (lambda (h n) (dotnet.Notify *core* *notify* h Engine.NodeStatus.status_changed)))
(setf iengine/load-mpl-file-rec (lambda (path) (load path)))
(setf iengine/get-mpl-module-name (lambda (path) (dotnet.ModuleName *core* path)))

;; ---- IBuiltin ----

(setf ibuiltin/get-variable (lambda (name) (dotnet.GetOption *core* name)))
(setf ibuiltin/set-variable (lambda (name v) (dotnet.SetOption *core* name v)))
(setf ibuiltin/unset-variable (lambda (name) (dotnet.SetOption *core* name nil)))
(setf ibuiltin/get-builtins (lambda () (dotnet.Builtins *core*)))
