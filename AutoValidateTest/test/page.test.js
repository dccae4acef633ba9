// Page tests: starts the site with start.sh on a free loopback port and drives Default.aspx with jsdom.
const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { spawn } = require('node:child_process');
const net = require('node:net');
const path = require('node:path');
const { JSDOM } = require('jsdom');

let server, url;

before(async () => {
  const port = await new Promise(done => {
    const probe = net.createServer().listen(0, '127.0.0.1', () => { const { port } = probe.address(); probe.close(() => done(port)); });
  });
  url = `http://127.0.0.1:${port}/Default.aspx`;
  server = spawn('bash', [path.join(__dirname, '../../start.sh')], { env: { ...process.env, PORT: port }, detached: true, stdio: 'ignore' });
  for (let i = 0; i < 120; i++) {
    if (await fetch(url).then(r => r.ok, () => false)) return;
    await new Promise(done => setTimeout(done, 1000));
  }
  throw new Error('the site did not start');
});

after(() => {
  process.kill(-server.pid, 'SIGTERM');
  return new Promise(done => server.on('exit', done));
});

async function open() {
  const dom = await JSDOM.fromURL(url, { runScripts: 'dangerously', resources: 'usable' });
  await new Promise(done => dom.window.addEventListener('load', done));
  await new Promise(done => setTimeout(done, 50));
  return dom.window;
}

async function post(button, values) {
  const window = await open();
  for (const id in values) window.document.getElementById(id).value = values[id];
  const body = new URLSearchParams(new window.FormData(window.document.forms[0]));
  body.set(button, window.document.getElementById(button).value);
  const text = await (await fetch(url, { method: 'POST', body })).text();
  return text.slice(0, text.indexOf('<!DOCTYPE'));
}

test('each panel renders two hidden fields per TextBox, and the script is registered once', async () => {
  const document = (await open()).document;
  const names = [...document.querySelectorAll('input[type=hidden][name$=_]')].map(input => input.name);
  assert.deepStrictEqual(names, ['tbName_Validate_', 'tbName_InvalidateDesc_', 'tbPwd_Validate_', 'tbPwd_InvalidateDesc_', 'TextBox1_Validate_', 'TextBox1_InvalidateDesc_']);
  assert.strictEqual([...document.scripts].filter(script => script.text.includes('function ClientFormValidate')).length, 1);
});

test('the hidden fields take the attribute values on ready', async () => {
  const document = (await open()).document;
  assert.strictEqual(document.querySelector('[name=tbName_Validate_]').value, 'required');
  assert.strictEqual(document.querySelector('[name=tbPwd_InvalidateDesc_]').value, '请输入密码');
  assert.strictEqual(document.querySelector('[name=TextBox1_Validate_]').value, 'required');
});

test('ClientFormValidate reports the first empty field, and passes when all are filled', async () => {
  const window = await open();
  window.document.getElementById('tbName').value = 'a';
  assert.strictEqual(window.ClientFormValidate('formValidate', window.ErrorInfo), false);
  assert.deepStrictEqual({ ...window.ErrorInfo }, { ControlId: 'tbPwd', ValidateRule: 'required', ErrorDesc: '请输入密码' });
  window.document.getElementById('tbPwd').value = 'b';
  assert.strictEqual(window.ClientFormValidate('formValidate', window.ErrorInfo), true);
});

test('the first form writes the failing field, its rule and its message', async () => {
  assert.strictEqual(await post('btnSubmit', { tbName: '', tbPwd: 'b' }), '控件:tbName验证失败，验证规则为：required 错误信息：请输入用户名');
  assert.strictEqual(await post('btnSubmit', { tbName: 'a', tbPwd: 'b' }), '');
});

test('the second form writes the failing field and its rule only', async () => {
  assert.strictEqual(await post('btnSecond', { TextBox1: '' }), '控件:TextBox1验证失败，验证规则为：required');
  assert.strictEqual(await post('btnSecond', { TextBox1: 'c' }), '');
});
